/*
 * Runs the report endpoints end to end: summary and detailed reports, CSV, JSON and PDF exports,
 * policy items, the recommendations score and scheduled reports. Data comes in two ways: Discover
 * posts a discovery job for two fresh, not yet assessed devices, and AssessedGroup writes a group
 * of three devices with known assessment results straight into Store under its lock. PDF exports
 * that draw images and fonts go through PostHosted, which sets up an ASP.NET request context whose
 * paths map into the application folder and then removes it. Scheduled report tests cover the
 * round trip and the rules for guests.
 */
namespace IXVEVO.Selbelia.Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Web;
    using System.Web.Hosting;

    using BusinessObjects;

    using LocksmithBusinessLogic;

    using Newtonsoft.Json.Linq;

    using PdfSharpCore.Pdf.IO;

    using Xunit;

    using UIAssessmentStatus = global::Common.UIAssessmentStatus;

    /// <summary>
    /// Summary and detailed reports, their PDF, CSV and JSON exports, policy items, recommendations
    /// score and scheduled reports.
    /// </summary>
    public class ReportsTests
    {
        /// <summary>
        /// The all-devices group id as a string, the form the request bodies use.
        /// </summary>
        private static readonly string AllDevices = Store.AllDevicesGroupId.ToString();

        /// <summary>
        /// Drawn once for the class; used as a group, device or schedule id that nothing in the
        /// store has.
        /// </summary>
        private static readonly string Unknown = Guid.NewGuid().ToString();

        /// <summary>
        /// Shared by Discover and AssessedGroup so that addresses and group names differ from call
        /// to call.
        /// </summary>
        private static int serial;

        private static string Admin
        {
            get { return TestApi.Token("Administrator"); }
        }

        /// <summary>
        /// Two new devices from a discovery job (into the all-devices group); answers their addresses.
        /// </summary>
        private static string[] Discover()
        {
            var n = Interlocked.Increment(ref serial);
            var addresses = new[] { "198.18.8." + n, "198.19.8." + n };
            // The GroupId puts both devices into the all-devices group, which the tests then
            // search by address.
            var job = new { GroupId = AllDevices, DiscoveryType = "IPList", IpAddresses = addresses, DiscoveryJobName = "rt discovery " + n };
            Assert.Equal(HttpStatusCode.Created, TestApi.Send(HttpMethod.Post, "discoveryJobs", job, Admin).StatusCode);
            return addresses;
        }

        /// <summary>
        /// A group of three devices as an assessment would leave them (nothing assesses here), put
        /// straight into the store: high risk with 4 recommendations and medium risk with 2 under
        /// policy P1, passed under P2.
        /// </summary>
        private static string AssessedGroup()
        {
            var group = new LSGroupVO { ID = Guid.NewGuid(), Name = "rt assessed " + Interlocked.Increment(ref serial) };
            // Each tuple is status, recommendation count and last policy name: one high-risk
            // device with 4 recommendations and one medium-risk device with 2, both under P1, and
            // one passed device with none under P2.
            var states = new[] { Tuple.Create(UIAssessmentStatus.HighRiskFail, 4, "P1"), Tuple.Create(UIAssessmentStatus.MediumRiskFail, 2, "P1"), Tuple.Create(UIAssessmentStatus.Passed, 0, "P2") };
            // Held while the group, its device set and the devices go into the store together.
            lock (Store.Sync)
            {
                Store.Groups[group.ID] = group;
                Store.GroupDevices[group.ID] = new HashSet<Guid>();
                foreach (var s in states)
                {
                    var device = new DeviceVO { ID = Guid.NewGuid(), IPAddress = "198.20.8." + Interlocked.Increment(ref serial), UIAssessmentStatus = s.Item1, NumberRecommendations = s.Item2, LastAssessedPolicyName = s.Item3, LastAssessed = DateTime.Now };
                    Store.Devices[device.ID] = device;
                    Store.GroupDevices[group.ID].Add(device.ID);
                    // The devices also join the all-devices group, so reports on that group
                    // include them too.
                    Store.GroupDevices[Store.AllDevicesGroupId].Add(device.ID);
                }
            }

            // Returned as a string, the form the report bodies take.
            return group.ID.ToString();
        }

        private static JToken Summary(string group, string type)
        {
            var response = TestApi.Send(HttpMethod.Post, "retrieveSummaryReports", new { groupId = group, ReportType = type }, Admin);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return response.Json();
        }

        [Fact]
        public void SummaryReportsListTheGroupsDevicesOfTheReportType()
        {
            var addresses = Discover();
            var notAssessed = Summary(AllDevices, "DevicesNotAssessedSummary");
            // The not-assessed summary is reported as type 5.
            Assert.Equal(5, (int)notAssessed["ReportType"]);
            // Only this call's two devices are looked at, since the all-devices group also holds
            // devices from other tests.
            var rows = notAssessed["Devices"].Where(d => addresses.Contains((string)d["IPAddress"])).ToList();
            Assert.Equal(2, rows.Count);
            Assert.All(rows, d => Assert.Equal(0, (int)d["AssessmentStatus"]));

            var group = AssessedGroup();
            Assert.Equal(3, Summary(group, "DevicesAssessedSummary")["Devices"].Count());
            // Every device in the group has been assessed, and the empty result comes back as JSON
            // null, not as an empty array.
            Assert.Equal(JTokenType.Null, Summary(group, "DevicesNotAssessedSummary")["Devices"].Type);
            // Only the two devices with recommendations (4 and 2) are listed; the passed device is
            // left out.
            Assert.Equal(2, Summary(group, "DevicesRecommendationsSummary")["Devices"].Count());
            // The remediated summary holds just the passed device, which has no recommendations
            // left.
            Assert.Equal(0, (int)Summary(group, "DevicesRemediatedSummary")["Devices"].Single()["NumberRecommendations"]);

            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "retrieveSummaryReports", new { groupId = Unknown, ReportType = "DevicesAssessedSummary" }, Admin).StatusCode);
            // A body without ReportType is a bad request.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "retrieveSummaryReports", new { groupId = AllDevices }, Admin).StatusCode);
        }

        [Fact]
        public void DetailedReportGivesTheDeviceAndChecksTheRemediatedDateRange()
        {
            var address = Discover()[0];
            // The device id is taken from the not-assessed summary, found by the address just
            // discovered.
            var id = (string)Summary(AllDevices, "DevicesNotAssessedSummary")["Devices"].First(d => (string)d["IPAddress"] == address)["Id"];
            var details = TestApi.Send(HttpMethod.Post, "retrieveDetailedReports", new { deviceId = id, ReportType = "SecurityDetails" }, Admin);
            Assert.Equal(HttpStatusCode.Created, details.StatusCode);
            Assert.Equal(address, (string)details.Json()["PolicyDetailsReport"]["IPAddress"]);
            // The device has never been assessed, so its list of assessed policies is empty.
            Assert.Empty(details.Json()["PolicyDetailsReport"]["PolicyAssessed"]);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "retrieveDetailedReports", new { deviceId = Unknown, ReportType = "SecurityDetails" }, Admin).StatusCode);

            // Three bad ranges for the remediated report: no FromDate, no ToDate, and FromDate
            // after ToDate; each must answer 400 with its own message in the body.
            var ranges = new[]
            {
                Tuple.Create((DateTime?)null, (DateTime?)DateTime.Today, global::Common.LocksmithStrings.InvalidDateRange),
                Tuple.Create((DateTime?)DateTime.Today, (DateTime?)null, global::Common.LocksmithStrings.InvalidDateRanges),
                Tuple.Create((DateTime?)DateTime.Today, (DateTime?)DateTime.Today.AddDays(-1), "From date should not be greater than To date.")
            };
            foreach (var range in ranges)
            {
                var response = TestApi.Send(HttpMethod.Post, "retrieveDetailedReports", new { deviceId = id, ReportType = "RemediatedReport", FromDate = range.Item1, ToDate = range.Item2 }, Admin);
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                Assert.Contains(range.Item3, response.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void PolicyItemsAndRecommendationsScoreCountTheGroupsDevices()
        {
            var group = AssessedGroup();
            var items = TestApi.Send(HttpMethod.Post, "policyItemsAssessedReports", new { groupId = group }, Admin).Json();
            // Maps severity to count for P1; P1 has one high-risk and one medium-risk device, so
            // two severities count one each and the third none.
            var p1 = items.Single(i => (string)i["Name"] == "P1")["SeverityDetails"].ToDictionary(s => (int)s["Severity"], s => (int)s["Count"]);
            Assert.Equal(new[] { 0, 1, 1 }, new[] { p1[0], p1[1], p1[2] });
            // P2's only device passed, so every severity count is 0.
            Assert.All(items.Single(i => (string)i["Name"] == "P2")["SeverityDetails"], s => Assert.Equal(0, (int)s["Count"]));

            var score = TestApi.Send(HttpMethod.Get, "recommendationsScore/" + group, token: Admin);
            Assert.Equal(HttpStatusCode.OK, score.StatusCode);
            // Recommendations are added up by risk: 4 from the high-risk device, 2 from the
            // medium-risk one, 0 for low, and 1 device passed; the four numbers are compared as
            // one array.
            Assert.Equal(new[] { 4, 2, 0, 1 }, new[] { "High", "Medium", "Low" }.Select(s => (int)score.Json()["NumRecs" + s + "SeverityNoPass"]).Concat(new[] { (int)score.Json()["NumRecsPass"] }));

            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "policyItemsAssessedReports", new { groupId = Unknown }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Get, "recommendationsScore/" + Unknown, token: Admin).StatusCode);
        }

        /// <summary>
        /// Rendered in process with the host's paths (PostHosted). Needs the Locksmith service's GetGroups and GetPreferences.
        /// </summary>
        [Fact]
        public void SummaryPdfIsAnAttachmentNamedForTheReportType()
        {
            Discover();
            // Goes through PostHosted because the PDF is drawn with images and fonts found through
            // the request context.
            var response = PostHosted("exportSummaryReportsAsPdf", new { groupId = AllDevices, ReportType = "DevicesNotAssessedSummary" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            // The header value may come quoted, so the quotes are trimmed before comparing.
            Assert.Equal("Devices Not Assessed Summary", response.Content.Headers.ContentDisposition.FileName.Trim('"'));
            Assert.True(Pages(response) > 0);
            // An unknown group answers 404 even without the hosted context.
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "exportSummaryReportsAsPdf", new { groupId = Unknown, ReportType = "DevicesNotAssessedSummary" }, Admin).StatusCode);
            // No PDF layout draws this type: the failure is answered, not a PDF without its table.
            Assert.False(PostHosted("exportSummaryReportsAsPdf", new { groupId = AllDevices, ReportType = "RemediatedReport" }).IsSuccessStatusCode);
        }

        [Fact]
        public void ExecutiveSummaryIsAPdfOfTheGroup()
        {
            // Sent without PostHosted: the executive summary PDF is made with no request context
            // set.
            var response = TestApi.Send(HttpMethod.Post, "exportExecutiveSummaryReportsAsPdf", new { groupId = AssessedGroup() }, Admin);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            Assert.Equal("Executive Summary Report", response.Content.Headers.ContentDisposition.FileName.Trim('"'));
            Assert.True(Pages(response) > 0);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "exportExecutiveSummaryReportsAsPdf", new { groupId = Unknown }, Admin).StatusCode);
        }

        /// <summary>
        /// Posts as the host does: with a request context whose paths map into src/, where the
        /// report images and fonts are.
        /// </summary>
        private static HttpResponseMessage PostHosted(string path, object body)
        {
            // HttpContext.Current is set just for this call and cleared in finally, so a failed
            // call does not leave the context behind for later calls.
            HttpContext.Current = new HttpContext(new AppRequest());
            try
            {
                return TestApi.Send(HttpMethod.Post, path, body, Admin);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        private sealed class AppRequest : SimpleWorkerRequest
        {
            /// <summary>
            /// Virtual root "/", physical root the application path, page "api", no query, and any
            /// written output thrown away.
            /// </summary>
            public AppRequest()
                : base("/", TestApi.AppPath, "api", string.Empty, TextWriter.Null)
            {
            }

            public override string MapPath(string path)
            {
                // Leading slashes are trimmed because Path.Combine returns a rooted second path
                // unchanged; "/images/a.png" becomes the application path joined with
                // "images/a.png".
                return Path.Combine(TestApi.AppPath, path.TrimStart('/'));
            }
        }

        private static int Pages(HttpResponseMessage response)
        {
            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            var stream = new MemoryStream(response.Content.ReadAsByteArrayAsync().Result);
            // Opening the bytes in import mode parses the whole document; an answer that is not a
            // PDF throws here.
            return PdfReader.Open(stream, PdfDocumentOpenMode.Import).PageCount;
        }

        [Fact]
        public void CsvAndJsonExportsCarryTheDevices()
        {
            var addresses = Discover();
            var guest = TestApi.Token("Guest");
            // A Guest token is enough for the exports.
            var csv = (string)TestApi.Send(HttpMethod.Post, "exportDetailedReportsAsCsv", new { groupId = AllDevices, ReportType = "SecurityDetails" }, guest).Json();
            // Lines end with CRLF; empty lines, such as a trailing one, are dropped.
            var lines = csv.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.StartsWith("Name,IP Address,", lines[0]);
            // A discovered device's name is its address, so its row begins with the address twice
            // and shows NotAssessed in a later column.
            Assert.All(addresses, a => Assert.Contains(lines, l => l.StartsWith(a + "," + a + ",") && l.Contains(",NotAssessed,")));

            var json = TestApi.Send(HttpMethod.Post, "exportDetailedReportsAsJson", new { groupId = AllDevices, ReportType = "DevicesNotAssessedSummary" }, guest).Json();
            // Both discovered devices appear in the JSON export, each with a PolicyAssessed array.
            Assert.Equal(2, json.Count(d => addresses.Contains((string)d["IPAddress"]) && d["PolicyAssessed"] is JArray));

            foreach (var path in new[] { "exportDetailedReportsAsCsv", "exportDetailedReportsAsJson" })
            {
                Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, path, new { groupId = Unknown, ReportType = "SecurityDetails" }, guest).StatusCode);
                // The remediated report cannot be exported in either format, so it is a bad
                // request.
                Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, path, new { groupId = AllDevices, ReportType = "RemediatedReport" }, guest).StatusCode);
            }
        }

        private static object Schedule(string name, string group = null, bool overwrite = false, params string[] mail)
        {
            // The group defaults to all devices; with no mail addresses given, EmailAddresses is
            // an empty array.
            return new { Name = name, GroupID = group ?? AllDevices, IsPDF = true, EmailAddresses = mail, OverWriteFileName = overwrite, RepeatCycle = "Weekly", StartDateTime = DateTime.Today.AddDays(2), ExecutiveSummary = true };
        }

        private static JToken Post(object schedule, string token)
        {
            var response = TestApi.Send(HttpMethod.Post, "scheduledReports", schedule, token);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return response.Json();
        }

        [Fact]
        public void ScheduledReportsRoundTrip()
        {
            var folder = (string)TestApi.Send(HttpMethod.Get, "scheduledReports/fileLocation", token: Admin).Json();
            // The server's folder for scheduled report files must exist on this machine.
            Assert.True(Directory.Exists(folder));

            var name = "rt schedule " + Guid.NewGuid().ToString("N");
            var created = Post(Schedule(name), Admin);
            var id = (string)created["ID"];
            Assert.Equal(Store.AllDevicesGroupName, (string)created["GroupName"]);
            // An administrator's schedule is saved to the server folder read above.
            Assert.Equal(folder, (string)created["FileLocation"]);
            Assert.Equal(".\\ts_admin", (string)created["ScheduledBy"]);
            Assert.Contains(TestApi.Send(HttpMethod.Get, "scheduledReports", token: Admin).Json(), s => (string)s["ID"] == id);

            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "scheduledReports/" + id, Schedule(name + " renamed"), Admin).StatusCode);
            var updated = TestApi.Send(HttpMethod.Get, "scheduledReports/" + id, token: Admin).Json();
            Assert.Equal(name + " renamed", (string)updated["Name"]);
            // Updating a schedule keeps its original CreatedDate.
            Assert.Equal((DateTime)created["CreatedDate"], (DateTime)updated["CreatedDate"]);

            // Upper-casing the renamed name still conflicts, so names are compared without regard
            // to case.
            Assert.Equal(HttpStatusCode.Conflict, TestApi.Send(HttpMethod.Post, "scheduledReports", Schedule(name.ToUpper() + " RENAMED"), Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "scheduledReports", Schedule(name + " other", Unknown), Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Get, "scheduledReports/" + Unknown, token: Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Put, "scheduledReports/" + Unknown, Schedule(name + " other"), Admin).StatusCode);
            // Unlike Schedule's bodies, this one has no ExecutiveSummary and no OverWriteFileName,
            // and it is refused.
            var none = new { Name = name + " none", GroupID = AllDevices, IsPDF = true, EmailAddresses = new string[0], RepeatCycle = "Daily", StartDateTime = DateTime.Today.AddDays(2) };
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "scheduledReports", none, Admin).StatusCode);
        }

        /// <summary>
        /// Guests: no overwriting, at least one address, only their own schedules changed or deleted
        /// (the delete check comes before the Locksmith service is called).
        /// </summary>
        [Fact]
        public void GuestsAreHeldToTheScheduledReportRules()
        {
            var guest = TestApi.Token("Guest");
            var name = "rt guest " + Guid.NewGuid().ToString("N");
            // A guest asking to overwrite the file is refused, and so is a guest schedule with no
            // mail address.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "scheduledReports", Schedule(name, null, true, "g@example.com"), guest).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "scheduledReports", Schedule(name), guest).StatusCode);

            var own = Post(Schedule(name, null, false, "g@example.com"), guest);
            // A guest's schedule gets an empty file location, unlike an administrator's.
            Assert.Equal(string.Empty, (string)own["FileLocation"]);
            var admins = (string)Post(Schedule(name + " admin's"), Admin)["ID"];
            // A guest may change only their own schedule; the administrator's answers 403.
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Put, "scheduledReports/" + admins, Schedule(name + " taken", null, false, "g@example.com"), guest).StatusCode);
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "scheduledReports/" + own["ID"], Schedule(name + " renamed", null, false, "g@example.com"), guest).StatusCode);
            // Deleting someone else's schedule is refused before the Locksmith service is called.
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Delete, "scheduledReports", new[] { admins }, guest).StatusCode);
        }

        /// <summary>
        /// Deleting goes through the Locksmith service's DeleteTasks.
        /// </summary>
        [Fact]
        public void DeletedScheduledReportsAreGone()
        {
            var id = (string)Post(Schedule("rt delete " + Guid.NewGuid().ToString("N")), Admin)["ID"];
            // DELETE takes a JSON array of schedule ids in its body; afterwards the id answers
            // 404.
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Delete, "scheduledReports", new[] { id }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Get, "scheduledReports/" + id, token: Admin).StatusCode);
        }
    }
}
