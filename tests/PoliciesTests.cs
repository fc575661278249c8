/*
 * Runs the policy endpoints end to end: creation from a template type, reading the list and single
 * policies, updates that raise the version, renaming, deleting, locking, export and import,
 * templates, metadata and GUID generation. Create makes each policy under a unique name and checks
 * for 201; Other signs in a second user so locking can be tested between two people. Policy
 * contents travel as a JSON string inside the JSON body, so the tests parse it, change it and send
 * it back as a string.
 */
namespace IXVEVO.Selbelia.Web.Tests
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using Newtonsoft.Json.Linq;
    using Xunit;

    using PolicyImportFailureReason = global::Common.PolicyImportFailureReason;
    using Status = global::Common.Status;

    /// <summary>
    /// Policies, templates, policy metadata and GUIDs. Create, read one, update, export, import and
    /// templates ask the Locksmith service for the licence (NoLicense).
    /// </summary>
    public class PoliciesTests
    {
        /// <summary>
        /// Requested once, when the class is first used, and shared by every test.
        /// </summary>
        private static readonly string Admin = TestApi.Token("Administrator");

        private static string Unique(string name)
        {
            return name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static JToken Create(string name, string type = "PolicySetBasic")
        {
            var response = TestApi.Send(HttpMethod.Post, "policies", new { Name = name, PolicyType = type }, Admin);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return response.Json();
        }

        private static string Other()
        {
            // Makes a second user and keeps the access_token from the sign-in answer (Item2),
            // giving the lock test someone other than the administrator.
            return (string)TestApi.SignIn(TestApi.MakeUser("ts_other", "MIVITEC")).Item2["access_token"];
        }

        [Fact]
        public void CreateAndReadPolicies()
        {
            var basic = Create(Unique("Basic"));
            var demo = Create(Unique("Demo"), "PolicySetHPDemo");
            Assert.Equal("PolicySetBasic", (string)basic["PolicyType"]);
            // A new policy starts at version "1", with LockedBy as an empty string rather than
            // null, and has never been used.
            Assert.Equal("1", (string)basic["Version"]);
            Assert.Equal(string.Empty, (string)basic["LockedBy"]);
            Assert.Null((string)basic["LastUsed"]);

            var list = TestApi.Send(HttpMethod.Get, "policies", null, Admin).Json();
            Assert.Contains(list, p => (string)p["Id"] == (string)basic["Id"]);
            Assert.Contains(list, p => (string)p["Name"] == (string)demo["Name"]);

            var details = TestApi.Send(HttpMethod.Get, "policies/" + demo["Id"], null, Admin).Json();
            Assert.Equal((string)demo["Name"], (string)details["Name"]);
            // PolicyConfigItems is itself a JSON string, so it is parsed before the label list can
            // be reached by path.
            var labels = JObject.Parse((string)details["PolicyConfigItems"]).SelectToken("['policy:Policy']['policy:PolicyLabels']['policy:PolicyLabel']");
            Assert.Equal(6, labels.Count());
            // The demo template holds six labels; the password length label carries "8" from that
            // template.
            Assert.Equal("8", (string)labels.Single(l => (string)l["policy:Name"] == "Minimum Password Length")["policy:Value"]);

            // A second policy with an existing name is a conflict; an unknown template type is a
            // bad request.
            Assert.Equal(HttpStatusCode.Conflict, TestApi.Send(HttpMethod.Post, "policies", new { Name = basic["Name"], PolicyType = "PolicySetBasic" }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "policies", new { Name = Unique("X"), PolicyType = "NoSuchSet" }, Admin).StatusCode);
        }

        [Fact]
        public void UpdatePolicy()
        {
            var id = (string)Create(Unique("Update"))["Id"];
            var items = JObject.Parse((string)TestApi.Send(HttpMethod.Get, "policies/" + id, null, Admin).Json()["PolicyConfigItems"]);
            // The filter finds the SNMPv1/v2 label wherever it sits; the result is a node inside
            // items, so changing it changes what items.ToString() sends.
            var snmp = items.SelectToken("$..['policy:PolicyLabel'][?(@['policy:Name'] == 'SNMPv1/v2')]");
            snmp["policy:Value"] = "Disabled";
            var name = Unique("Updated");
            var response = TestApi.Send(HttpMethod.Put, "policies/" + id, new { Name = name, PolicyState = "Active", PolicyConfigItems = items.ToString() }, Admin);
            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);

            var details = TestApi.Send(HttpMethod.Get, "policies/" + id, null, Admin).Json();
            Assert.Equal(name, (string)details["Name"]);
            // "Active" is sent and read back as 1.
            Assert.Equal(1, (int)details["PolicyState"]);
            // One successful update moves the version from 1 to 2.
            Assert.Equal("2", (string)details["LatestVersion"]);
            // Searching with the quotes matches Disabled as a whole JSON string value.
            Assert.Contains("\"Disabled\"", (string)details["PolicyConfigItems"]);

            // The metadata lists only Disabled, ReadOnly and ReadWrite for this setting, so this
            // value is refused.
            snmp["policy:Value"] = "Sometimes";
            response = TestApi.Send(HttpMethod.Put, "policies/" + id, new { Name = name, PolicyState = "Active", PolicyConfigItems = items.ToString() }, Admin);
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }

        [Fact]
        public void RenameAndDeletePolicy()
        {
            var first = Create(Unique("Rename"));
            var second = Create(Unique("Taken"));
            var name = Unique("Renamed");
            // Rename answers 201 Created, not 204.
            Assert.Equal(HttpStatusCode.Created, TestApi.Send(HttpMethod.Post, "policies/" + first["Id"] + "/rename", new { Name = name }, Admin).StatusCode);
            Assert.Contains(TestApi.Send(HttpMethod.Get, "policies", null, Admin).Json(), p => (string)p["Name"] == name);
            // Renaming onto another policy's name is a conflict.
            Assert.Equal(HttpStatusCode.Conflict, TestApi.Send(HttpMethod.Post, "policies/" + first["Id"] + "/rename", new { Name = second["Name"] }, Admin).StatusCode);

            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Delete, "policies/" + first["Id"], null, Admin).StatusCode);
            Assert.DoesNotContain(TestApi.Send(HttpMethod.Get, "policies", null, Admin).Json(), p => (string)p["Id"] == (string)first["Id"]);
        }

        [Fact]
        public void LockedPolicyIsRefusedToAnotherUser()
        {
            var id = (string)Create(Unique("Lock"))["Id"];
            var other = Other();
            // The lock belongs to the user who set it; the other user sees it below, with the
            // locker's name and the time.
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "policies/" + id + "/lockStatus", new { Locked = true }, Admin).StatusCode);
            var status = TestApi.Send(HttpMethod.Get, "policies/" + id + "/lockStatus", null, other).Json();
            Assert.True((bool)status["Locked"]);
            Assert.Contains("ts_admin", (string)status["LockedBy"]);
            Assert.NotNull((DateTime?)status["LockedDateTime"]);

            // While locked, the other user can neither lock, unlock, rename nor delete the policy.
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Put, "policies/" + id + "/lockStatus", new { Locked = true }, other).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Put, "policies/" + id + "/lockStatus", new { Locked = false }, other).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Post, "policies/" + id + "/rename", new { Name = Unique("Stolen") }, other).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Delete, "policies/" + id, null, other).StatusCode);

            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "policies/" + id + "/lockStatus", new { Locked = false }, Admin).StatusCode);
            status = TestApi.Send(HttpMethod.Get, "policies/" + id + "/lockStatus", null, Admin).Json();
            Assert.False((bool)status["Locked"]);
            // Unlocking clears the lock time, and the other user can rename again.
            Assert.Null((DateTime?)status["LockedDateTime"]);
            Assert.Equal(HttpStatusCode.Created, TestApi.Send(HttpMethod.Post, "policies/" + id + "/rename", new { Name = Unique("Freed") }, other).StatusCode);
        }

        [Fact]
        public void ExportAndImportPolicy()
        {
            var policy = Create(Unique("Export"), "PolicySetHPDemo");
            var path = "policies/" + policy["Id"] + "/export";
            // This pass phrase is refused while "pass-phrase-1" is accepted; the length limit
            // itself is not checked here.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, path, new { PassPhrase = "short" }, Admin).StatusCode);
            // The export is one string: XML whose root element carries the policy's name and type.
            var exported = (string)TestApi.Send(HttpMethod.Post, path, new { PassPhrase = "pass-phrase-1" }, Admin).Json();
            Assert.StartsWith("<PolicyExport Name=\"" + policy["Name"] + "\" PolicyType=\"PolicySetHPDemo\"", exported);

            // Import reports its outcome in Status and Reason in the body, so the helper hands
            // back the body, not the response.
            Func<string, string, string, JToken> import = (name, pass, data) =>
                TestApi.Send(HttpMethod.Post, "policies/import", new { PolicyName = name, PassPhrase = pass, PolicyData = data }, Admin).Json();
            var copy = Unique("Imported");
            var result = import(copy, "pass-phrase-1", exported);
            Assert.Equal(Status.Success, (Status)(int)result["Status"]);
            var imported = TestApi.Send(HttpMethod.Get, "policies", null, Admin).Json().Single(p => (string)p["Name"] == copy);
            // The import makes a new policy with its own Id and the template type of the export.
            Assert.NotEqual((string)policy["Id"], (string)imported["Id"]);
            Assert.Equal("PolicySetHPDemo", (string)imported["PolicyType"]);

            // With no name given, the import is refused as a duplicate while the exported policy
            // still exists under its name.
            result = import(null, "pass-phrase-1", exported);
            Assert.Equal(new[] { (int)Status.Failure, (int)PolicyImportFailureReason.DuplicateName }, new[] { (int)result["Status"], (int)result["Reason"] });
            // A wrong pass phrase and a cut-off file (half its length, rounded down) both answer
            // InvalidFile, so the reason does not tell them apart.
            result = import(Unique("Wrong"), "wrong-phrase", exported);
            Assert.Equal(new[] { (int)Status.Failure, (int)PolicyImportFailureReason.InvalidFile }, new[] { (int)result["Status"], (int)result["Reason"] });
            result = import(Unique("Broken"), "pass-phrase-1", exported.Substring(0, exported.Length / 2));
            Assert.Equal(new[] { (int)Status.Failure, (int)PolicyImportFailureReason.InvalidFile }, new[] { (int)result["Status"], (int)result["Reason"] });
        }

        [Fact]
        public void TemplatesFollowTheLicence()
        {
            var templates = TestApi.Send(HttpMethod.Get, "templates", null, Admin).Json();
            // The list must hold exactly these two types, in this order.
            Assert.Equal(new[] { "PolicySetHPDemo", "PolicySetBasic" }, templates.Select(t => (string)t));
        }

        [Fact]
        public void UnknownPolicyIsNotFound()
        {
            var path = "policies/" + Guid.NewGuid();
            var response = TestApi.Send(HttpMethod.Get, path, null, Admin);
            // Reading an unknown policy answers 200 with a null body, while the rename, delete and
            // lock calls below answer 404.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Null((string)response.Json());
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, path + "/rename", new { Name = Unique("X") }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Delete, path, null, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Put, path + "/lockStatus", new { Locked = true }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Get, path + "/lockStatus", null, Admin).StatusCode);
        }

        [Fact]
        public void PolicyMetadataListsTheSettings()
        {
            var response = TestApi.Send(HttpMethod.Get, "policyMetadata?type=General", null, Admin);
            // The metadata also arrives as a JSON string, which is parsed before its items can be
            // read.
            var metadata = JObject.Parse((string)response.Json())["PolicyMetadata"];
            Assert.Equal("General", (string)metadata["@Type"]);
            var snmp = metadata["Item"].Single(i => (string)i["@Name"] == "SNMPv1/v2");
            Assert.Equal(new[] { "Disabled", "ReadOnly", "ReadWrite" }, snmp["Value"].Select(v => (string)v));
            // No token: the metadata needs a signed-in user.
            Assert.Equal(HttpStatusCode.Unauthorized, TestApi.Send(HttpMethod.Get, "policyMetadata?type=General").StatusCode);
        }

        [Fact]
        public void GenerateGuids()
        {
            var guids = TestApi.Send(HttpMethod.Get, "generateGuids?numberOfGuids=3", null, Admin).Json().Select(g => (Guid)g).ToList();
            // Three GUIDs must come back, all different; asking for zero is a bad request.
            Assert.Equal(3, guids.Distinct().Count());
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Get, "generateGuids?numberOfGuids=0", null, Admin).StatusCode);
        }
    }
}
