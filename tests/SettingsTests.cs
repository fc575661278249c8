/*
 * Exercises the settings endpoints through TestApi.Send. Each test gets a role token from
 * TestApi.Token and reads the single record's Id with a GET. It then PUTs a change and reads it
 * back to see that the change holds. Finally it sends an unknown Guid, an incomplete body or a
 * Guest token and expects 404, 400 or 403. The SMTP verify test starts a loopback listener that
 * Receive answers as a minimal mail server, so the send can be checked by the text the client
 * wrote. The listener is then stopped so that a second verify fails. All tests share TestApi's one
 * in-process server and cached tokens, so a value one test writes stays in place for the tests
 * after it.
 */
namespace IXVEVO.Selbelia.Web.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;

    using Xunit;

    /// <summary>
    /// App, Instant-On and SMTP settings (one record each) and the preferences of each user.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Puts EnableRemediation to false and checks it, then sets it back to true so the shared
        /// record is not left with remediation off.
        /// </summary>
        [Fact]
        public void AppSettingsRoundTripAndCheckTheirInput()
        {
            var admin = TestApi.Token("Administrator");
            // Json()[0] takes the first element, so the GET answers an array and the test relies
            // on it holding the one app settings record.
            var id = (string)TestApi.Send(HttpMethod.Get, "appSettings", token: admin).Json()[0]["Id"];
            // A successful update answers 204 No Content with no body; both flags are sent because
            // the update must carry both.
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "appSettings/" + id, new { EnableRemediation = false, ResolveIpToHostName = true }, admin).StatusCode);
            Assert.False((bool)TestApi.Send(HttpMethod.Get, "appSettings", token: admin).Json()[0]["EnableRemediation"]);
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "appSettings/" + id, new { EnableRemediation = true, ResolveIpToHostName = true }, admin).StatusCode);

            // A fresh Guid matches no stored record, so the update answers 404 even with a valid
            // body.
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Put, "appSettings/" + Guid.NewGuid(), new { EnableRemediation = true, ResolveIpToHostName = true }, admin).StatusCode);
            // Leaving out ResolveIpToHostName is refused with 400, so both flags count as required
            // input.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Put, "appSettings/" + id, new { EnableRemediation = true }, admin).StatusCode);
        }

        [Fact]
        public void InstantOnSettingsAreStoredThroughTheService()
        {
            var admin = TestApi.Token("Administrator");
            var id = (string)TestApi.Send(HttpMethod.Get, "instantOnSettings", token: admin).Json()[0]["Id"];
            // Send serializes this anonymous object with JsonConvert: DeviceSerial mode, with the
            // serial number list on and a single entry, SN-1.
            var settings = new { EnableInstantOn = true, AuthenticationMode = "DeviceSerial", UseDeviceSerialNumberList = true, DeviceSerialNumbers = new[] { "SN-1" } };
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "instantOnSettings/" + id, settings, admin).StatusCode);
            var stored = TestApi.Send(HttpMethod.Get, "instantOnSettings", token: admin).Json()[0];
            // The Id is unchanged after the PUT, so the update keeps the existing record rather
            // than replacing it under a new Id.
            Assert.Equal(id, (string)stored["Id"]);
            Assert.Equal("SN-1", (string)stored["DeviceSerialNumbers"][0]);

            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Put, "instantOnSettings/" + Guid.NewGuid(), settings, admin).StatusCode);
            // Certificate mode sent with no other fields is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Put, "instantOnSettings/" + id, new { EnableInstantOn = true, AuthenticationMode = "Certificate" }, admin).StatusCode);
            // Instant-On switched off but a PolicyId given is also refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Put, "instantOnSettings/" + id, new { EnableInstantOn = false, PolicyId = Guid.NewGuid() }, admin).StatusCode);
        }

        [Fact]
        public void SmtpSettingsRoundTripForAdministratorsAndCheckTheirInput()
        {
            var admin = TestApi.Token("Administrator");
            // The whole record is kept as a JObject so each PUT sends every field back with only
            // the edited ones changed. current.ToString() gives JSON text, which Send passes on
            // unchanged because it is already a string.
            var current = TestApi.Send(HttpMethod.Get, "smtpSettings", token: admin).Json()[0];
            var id = (string)current["Id"];
            current["Subject"] = "Round trip";
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "smtpSettings/" + id, current.ToString(), admin).StatusCode);
            Assert.Equal("Round trip", (string)TestApi.Send(HttpMethod.Get, "smtpSettings", token: admin).Json()[0]["Subject"]);
            // A Guest token is refused with 403 on read, on update and on both verify routes: the
            // one for a stored record and the one that takes settings in the body.
            var guest = TestApi.Token("Guest");
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Get, "smtpSettings", token: guest).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Put, "smtpSettings/" + id, current.ToString(), guest).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Post, "smtpSettings/" + id + "/verify", null, guest).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Post, "smtpSettings/verify", current.ToString(), guest).StatusCode);

            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Put, "smtpSettings/" + Guid.NewGuid(), current.ToString(), admin).StatusCode);
            // A single recipient that is not a mail address makes validation fail with 400.
            current["Recipients"] = new Newtonsoft.Json.Linq.JArray("not an address");
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Put, "smtpSettings/" + id, current.ToString(), admin).StatusCode);
            // The recipients are emptied so that the next 400 comes only from
            // UseDefaultCredentials being combined with a Username.
            current["Recipients"] = new Newtonsoft.Json.Linq.JArray();
            current["UseDefaultCredentials"] = true;
            current["Username"] = "someone";
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Put, "smtpSettings/" + id, current.ToString(), admin).StatusCode);
        }

        [Fact]
        public void SmtpVerifySendsATestMailAndReportsAClosedPortAsAFailure()
        {
            var admin = TestApi.Token("Administrator");
            // Port 0 lets the OS choose a free loopback port; after Start, LocalEndpoint gives it
            // back, and the settings point the mail server there.
            var sink = new TcpListener(IPAddress.Loopback, 0);
            sink.Start();
            // Receive blocks in AcceptTcpClient, so it must already be running on a task before
            // the verify call connects.
            var received = Task.Run(() => Receive(sink));
            var settings = new { Server = "127.0.0.1", Port = ((IPEndPoint)sink.LocalEndpoint).Port, EnableSsl = false, UseDefaultCredentials = false, Username = "", Password = "", Domain = "", FromAddress = "jasm@example.com", Recipients = new[] { "admin@example.com" }, Subject = "Verify" };
            var id = (string)TestApi.Send(HttpMethod.Get, "smtpSettings", token: admin).Json()[0]["Id"];
            // The whole settings object is stored first, so the verify of the stored record below
            // uses the sink's address and port.
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "smtpSettings/" + id, settings, admin).StatusCode);

            // Verify of the stored record answers 201 Created, with a body whose Status 0 marks a
            // successful send.
            var verified = TestApi.Send(HttpMethod.Post, "smtpSettings/" + id + "/verify", null, admin);
            Assert.Equal(HttpStatusCode.Created, verified.StatusCode);
            Assert.Equal(0, (int)verified.Json()["Status"]);
            // Waits at most 10 seconds for the sink to end, either at QUIT or when the client
            // closes; the returned log then holds the envelope and the headers the client sent.
            Assert.True(received.Wait(10000));
            Assert.Contains("RCPT TO:<admin@example.com>", received.Result);
            Assert.Contains("Subject: Verify", received.Result);
            // Stopping the listener leaves the port closed, so the next verify with the same
            // settings cannot connect.
            sink.Stop();

            // The verify route without an Id takes the settings in the body. A failed send still
            // answers 201, but with Status 1 and a non-empty ErrorCode.
            var failed = TestApi.Send(HttpMethod.Post, "smtpSettings/verify", settings, admin);
            Assert.Equal(HttpStatusCode.Created, failed.StatusCode);
            Assert.Equal(1, (int)failed.Json()["Status"]);
            Assert.False(string.IsNullOrEmpty((string)failed.Json()["ErrorCode"]));
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "smtpSettings/" + Guid.NewGuid() + "/verify", null, admin).StatusCode);
        }

        /// <summary>
        /// A one-mail SMTP sink: answers 220/250/354/221 and gives back what the client sent.
        /// </summary>
        private static string Receive(TcpListener sink)
        {
            // Exactly one connection is accepted; the using blocks close it when the exchange
            // ends.
            using (var client = sink.AcceptTcpClient())
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // AutoFlush sends each reply at once, and SMTP lines end in CRLF, hence the
                // NewLine setting.
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                var log = new StringBuilder();
                bool inData = false;
                // The server speaks first, with a 220 greeting before the client sends anything.
                writer.WriteLine("220 sink");
                // ReadLine gives null when the client closes the connection, which also ends the
                // loop.
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    log.AppendLine(line);
                    if (inData)
                    {
                        // Inside the message body, lines are logged without any reply until a lone
                        // dot ends the body; a single 250 then acknowledges the message.
                        inData = line != ".";
                        if (!inData)
                        {
                            writer.WriteLine("250 queued");
                        }
                    }
                    else if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else
                    {
                        // Every other command, such as EHLO, MAIL FROM or RCPT TO, gets 250, while
                        // DATA gets 354 and switches to body mode.
                        inData = line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase);
                        writer.WriteLine(inData ? "354 go on" : "250 ok");
                    }
                }

                // The log holds every line the client sent, commands and message text alike.
                return log.ToString();
            }
        }

        /// <summary>
        /// The administrator creates a preference with POST (201) and the guest updates its own
        /// with PUT (204); each then reads back only its own value.
        /// </summary>
        [Fact]
        public void UserPreferencesAreKeptPerUser()
        {
            var admin = TestApi.Token("Administrator");
            var guest = TestApi.Token("Guest");
            Assert.Equal(HttpStatusCode.Created, TestApi.Send(HttpMethod.Post, "userPreferences", new[] { new { PreferenceName = "TimeFormatPreference", PreferenceValue = "TwentyFourHour" } }, admin).StatusCode);
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "userPreferences", new[] { new { PreferenceName = "TimeFormatPreference", PreferenceValue = "TwelveHour" } }, guest).StatusCode);
            // The value comes back as a number, not the name it was sent as: TwentyFourHour reads
            // as 1 here and TwelveHour as 0 below. The administrator's value is therefore
            // untouched by the guest's update.
            Assert.Equal(1, (int)TestApi.Send(HttpMethod.Get, "userPreferences", token: admin).Json()[0]["PreferenceValue"]);
            var own = TestApi.Send(HttpMethod.Get, "userPreferences", token: guest).Json();
            // The guest sees exactly one preference, its own.
            Assert.Single(own);
            Assert.Equal(0, (int)own[0]["PreferenceValue"]);
            // A body of the JSON literal null is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Put, "userPreferences", "null", admin).StatusCode);
        }
    }
}
