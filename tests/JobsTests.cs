/*
 * Runs the web API's job endpoints end to end as the administrator. Helpers create a policy for
 * each assessment job, run a discovery job to get two fresh devices, and pick one job out of the
 * full job list. Each test makes its own uniquely named jobs, so tests share only the server's
 * store and the static counter that keeps discovery addresses apart. The tests cover creating,
 * changing and reading assessment and verify jobs, reruns, renaming across job kinds, deletion,
 * and the 404, 400 and 403 answers for unknown ids, bad bodies and a missing licence.
 */
namespace IXVEVO.Selbelia.Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading;


    using LocksmithBusinessLogic;

    using Newtonsoft.Json.Linq;

    using Xunit;

    using JobRerunFailureReason = global::Common.JobRerunFailureReason;
    using Status = global::Common.Status;

    /// <summary>
    /// Assessment, assessment-and-remediation and verify jobs, the job list, rename, rerun and delete.
    /// </summary>
    public class JobsTests
    {
        /// <summary>
        /// Counter behind Discover's addresses; Interlocked.Increment gives every call its own
        /// number, even when calls run at the same time.
        /// </summary>
        private static int serial;

        /// <summary>
        /// Three days ahead at 09:00, so a job started at this time is still Scheduled and its
        /// NextRunDate is exactly this value.
        /// </summary>
        private static readonly DateTime Later = DateTime.Today.AddDays(3).AddHours(9);

        /// <summary>
        /// A token is requested on every read; the property keeps no copy of its own.
        /// </summary>
        private static string Admin
        {
            get { return TestApi.Token("Administrator"); }
        }

        private static string Unique(string prefix)
        {
            // The "N" format is 32 hex digits with no hyphens; keeping 8 of them gives names such
            // as "jt rerun " plus 8 hex digits, unlikely to repeat between runs.
            return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static Guid Policy(string name)
        {
            // The created policy's Id is what Assessment sends as PolicyId, so the job's
            // PolicyName can be checked against the name given here.
            var response = TestApi.Send(HttpMethod.Post, "policies", new { Name = name, PolicyType = "PolicySetBasic" }, Admin);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return (Guid)response.Json()["Id"];
        }

        /// <summary>
        /// A discovery job of two new addresses; answers its id and the ids of the devices it made.
        /// </summary>
        private static Tuple<Guid, List<Guid>> Discover()
        {
            var n = Interlocked.Increment(ref serial);
            var addresses = new[] { "198.18.7." + n, "198.19.7." + n };
            var discovery = new { DiscoveryType = "IPList", IpAddresses = addresses, DiscoveryJobName = Unique("jt discovery") };
            var response = TestApi.Send(HttpMethod.Post, "discoveryJobs", discovery, Admin);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            // The device count is not checked here; callers that need both devices assert it
            // themselves.
            var devices = TestApi.Send(HttpMethod.Get, "devices?includeGroups=false", token: Admin).Json()
                .Where(d => addresses.Contains((string)d["IPAddress"])).Select(d => (Guid)d["Id"]).ToList();
            // Item1 comes from the creation response, Item2 from the device list filtered to this
            // call's two addresses.
            return Tuple.Create((Guid)response.Json()["DiscoveryJobId"], devices);
        }

        private static JToken Assessment(string name, DateTime start, string cycle = "Daily")
        {
            // Targets the all-devices group and makes a fresh policy named after the job with "
            // policy" added, which the tests later read back as PolicyName.
            var body = new { Name = name, GroupId = Store.AllDevicesGroupId, PolicyId = Policy(name + " policy"), RepeatCycle = cycle, StartTime = start };
            var response = TestApi.Send(HttpMethod.Post, "assessmentJobs", body, Admin);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return response.Json();
        }

        private static JToken Job(Guid id)
        {
            // Single throws unless exactly one listed job has the id, so a job missing from the
            // list fails the test here.
            return TestApi.Send(HttpMethod.Get, "jobs", token: Admin).Json().Single(j => (Guid)j["Id"] == id);
        }

        [Fact]
        public void AssessmentJobIsCreatedReadUpdatedAndListed()
        {
            var name = Unique("jt assessment");
            var created = Assessment(name, Later);
            var id = (Guid)created["JobId"];
            Assert.Equal("Scheduled", (string)created["Status"]);
            // A start time still in the future is the first run itself, so NextRunDate matches it
            // exactly.
            Assert.Equal(Later, (DateTime)created["NextRunDate"]);
            Assert.Equal(Store.AllDevicesGroupName, (string)created["GroupName"]);
            Assert.Equal(name + " policy", (string)created["PolicyName"]);

            // Moves the start 8 days into the past with a weekly cycle so the server has to work
            // out past and future runs from it.
            var body = new { Name = name + " b", GroupId = Store.AllDevicesGroupId, PolicyId = (Guid)created["PolicyId"], RepeatCycle = "Weekly", StartTime = DateTime.Now.AddDays(-8) };
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "assessmentJobs/" + id, body, Admin).StatusCode);
            var read = TestApi.Send(HttpMethod.Get, "assessmentJobs/" + id, token: Admin).Json();
            Assert.Equal(name + " b", (string)read["Name"]);
            // Sent as "Weekly" but read back as a number; this endpoint gives 4 for it.
            Assert.Equal(4, (int)read["RepeatCycle"]);
            Assert.Equal("Completed", (string)read["Status"]);
            // With start = now − 8 days, the weekly runs fall at now − 8 and now − 1 (start + 7):
            // the latest one already past becomes LastRunDate, and the next is start + 14 = now +
            // 6.
            Assert.Equal(body.StartTime.AddDays(7), (DateTime)read["LastRunDate"]);
            Assert.Equal(body.StartTime.AddDays(14), (DateTime)read["NextRunDate"]);

            var listed = Job(id);
            // The generic list reports assessment jobs as Type 3; verify jobs show as Type 2
            // below.
            Assert.Equal(3, (int)listed["Type"]);
            Assert.Equal(name + " policy", (string)listed["PolicyName"]);
        }

        [Fact]
        public void VerifyJobOnDiscoveredDevicesIsCreatedUpdatedAndRead()
        {
            var devices = Discover().Item2;
            Assert.Equal(2, devices.Count);
            var name = Unique("jt verify");
            var created = TestApi.Send(HttpMethod.Post, "verifyJobs", new { Name = name, DeviceIDs = devices }, Admin).Json();
            var id = (Guid)created["JobId"];
            // The echoed device ids must match the sent ones in the same order.
            Assert.Equal(devices, created["DeviceIDs"].Select(d => (Guid)d));
            // A verify job starts at once, unlike a scheduled assessment.
            Assert.Equal("Running", (string)created["Status"]);

            // The update body carries only Name; the read below shows that both devices are kept.
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "verifyJobs/" + id, new { Name = name + " b" }, Admin).StatusCode);
            var read = TestApi.Send(HttpMethod.Get, "verifyJobs/" + id, token: Admin).Json();
            Assert.Equal(name + " b", (string)read["Name"]);
            Assert.Equal(2, read["DeviceIDs"].Count());
            Assert.Equal(2, (int)Job(id)["Type"]);
            // Each job kind has its own endpoint, so a verify job's id is unknown to
            // assessmentJobs.
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Get, "assessmentJobs/" + id, token: Admin).StatusCode);
        }

        [Fact]
        public void RerunRecordsARunUnlessTheJobIsRunningOrUnknown()
        {
            var id = (Guid)Assessment(Unique("jt rerun"), Later)["JobId"];
            var first = TestApi.Send(HttpMethod.Post, "jobs/" + id + "/rerun", token: Admin).Json();
            // Rerun reports success or failure in the body's Status and Reason, not in the HTTP
            // status code.
            Assert.Equal(Status.Success, (Status)(int)first["Status"]);
            Assert.Equal("Running", (string)Job(id)["Status"]);
            // A rerun marks the job Running but does not move its scheduled next run.
            Assert.Equal(Later, (DateTime)Job(id)["NextRunDate"]);

            var again = TestApi.Send(HttpMethod.Post, "jobs/" + id + "/rerun", token: Admin).Json();
            // Status and Reason are compared as one pair of numbers, so one assertion checks both.
            Assert.Equal(new[] { (int)Status.Failure, (int)JobRerunFailureReason.AlreadyRunning }, new[] { (int)again["Status"], (int)again["Reason"] });
            var unknown = TestApi.Send(HttpMethod.Post, "jobs/" + Guid.NewGuid() + "/rerun", token: Admin).Json();
            Assert.Equal(new[] { (int)Status.Failure, (int)JobRerunFailureReason.NotFound }, new[] { (int)unknown["Status"], (int)unknown["Reason"] });
        }

        [Fact]
        public void RenameAppliesToEveryJobKind()
        {
            var id = (Guid)Assessment(Unique("jt rename"), Later)["JobId"];
            var name = Unique("jt renamed");
            // The generic jobs endpoint renames a job of any kind; here an assessment job.
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "jobs/" + id, new { Name = name }, Admin).StatusCode);
            Assert.Equal(name, (string)Job(id)["Name"]);

            var discoveryId = Discover().Item1;
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "discoveryJobs/" + discoveryId, new { Name = name + " d" }, Admin).StatusCode);
            Assert.Equal(name + " d", (string)Job(discoveryId)["Name"]);
            // A discovery job can be renamed through its own endpoint and through the generic one
            // alike.
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Put, "jobs/" + discoveryId, new { Name = name + " e" }, Admin).StatusCode);
            Assert.Equal(name + " e", (string)Job(discoveryId)["Name"]);

            // A name with an angle bracket and a name of only whitespace are both refused.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Put, "jobs/" + id, new { Name = "a<b" }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Put, "jobs/" + id, new { Name = " " }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Put, "jobs/" + Guid.NewGuid(), new { Name = name }, Admin).StatusCode);
        }

        [Fact]
        public void UnknownIdsAnswerNotFound()
        {
            var unknown = Guid.NewGuid();
            foreach (var path in new[] { "assessmentJobs/", "verifyJobs/", "assessmentAndRemediationJobs/" })
            {
                Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Get, path + unknown, token: Admin).StatusCode);
            }

            // The policy is real and the group is the all-devices group, so on the next line only
            // the job id is unknown.
            var body = new { Name = Unique("jt missing"), GroupId = Store.AllDevicesGroupId, PolicyId = Policy(Unique("jt p")), RepeatCycle = "Daily", StartTime = Later };
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Put, "assessmentJobs/" + unknown, body, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Put, "verifyJobs/" + unknown, new { Name = "x" }, Admin).StatusCode);
            // Changes only the group (then the policy) to an unknown id, so the 404 comes from
            // that id alone.
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "assessmentJobs", new { body.Name, GroupId = unknown, body.PolicyId, body.StartTime }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "assessmentJobs", new { body.Name, body.GroupId, PolicyId = unknown, body.StartTime }, Admin).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "verifyJobs", new { body.Name, DeviceIDs = new[] { unknown } }, Admin).StatusCode);
        }

        [Fact]
        public void BadScheduleNameOrTargetAnswersBadRequest()
        {
            // Every body below uses this one policy; each breaks exactly one field.
            var policy = Policy("jt bad");
            // In order: no StartTime, RepeatCycle as a number, an unknown cycle name, an
            // unparsable StartTime, a name with angle brackets, no Name, and no PolicyId.
            var bodies = new object[]
            {
                new { Name = "jt bad", GroupId = Store.AllDevicesGroupId, PolicyId = policy, RepeatCycle = "Daily" },
                new { Name = "jt bad", GroupId = Store.AllDevicesGroupId, PolicyId = policy, RepeatCycle = 42, StartTime = Later },
                new { Name = "jt bad", GroupId = Store.AllDevicesGroupId, PolicyId = policy, RepeatCycle = "Never", StartTime = Later },
                new { Name = "jt bad", GroupId = Store.AllDevicesGroupId, PolicyId = policy, StartTime = "tomorrow" },
                new { Name = "jt <bad>", GroupId = Store.AllDevicesGroupId, PolicyId = policy, StartTime = Later },
                new { GroupId = Store.AllDevicesGroupId, PolicyId = policy, StartTime = Later },
                new { Name = "jt bad", GroupId = Store.AllDevicesGroupId, StartTime = Later }
            };
            foreach (var body in bodies)
            {
                Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "assessmentJobs", body, Admin).StatusCode);
            }

            // A verify job needs at least one device; an empty list is a bad request, not a
            // not-found.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "verifyJobs", new { Name = "jt bad", DeviceIDs = new Guid[0] }, Admin).StatusCode);
        }

        /// <summary>Needs the Locksmith service for the licence.</summary>
        [Fact]
        public void AssessmentAndRemediationJobIsRefusedWithoutLicence()
        {
            // A real policy and group leave the missing licence as the only reason to refuse.
            var body = new { Name = Unique("jt ar"), GroupId = Store.AllDevicesGroupId, PolicyId = Policy(Unique("jt ar")), RepeatCycle = "Daily", StartTime = Later };
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Post, "assessmentAndRemediationJobs", body, Admin).StatusCode);
        }

        /// <summary>Needs the Locksmith service, which deletes the tasks.</summary>
        [Fact]
        public void DeleteRemovesJobs()
        {
            var id = (Guid)Assessment(Unique("jt delete"), Later)["JobId"];
            // DELETE takes a JSON array of job ids in its body rather than an id in the path.
            Assert.Equal(HttpStatusCode.NoContent, TestApi.Send(HttpMethod.Delete, "jobs", new[] { id }, Admin).StatusCode);
            // The deleted job must be absent from the list and unknown to its own kind's endpoint
            // too.
            Assert.DoesNotContain(TestApi.Send(HttpMethod.Get, "jobs", token: Admin).Json(), j => (Guid)j["Id"] == id);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Get, "assessmentJobs/" + id, token: Admin).StatusCode);
        }
    }
}
