/*
 * xUnit tests that drive the device-management web API over HTTP and check status codes and JSON
 * bodies. Every request goes through Send, which falls back to an Administrator token, so a Guest
 * token is passed explicitly only where a test checks what a guest may do. Tests build their own
 * data rather than using fixtures: Net picks a random address prefix, Discover posts a discovery
 * job and looks each address up in the full device list to get its ID, and NewGroup creates a
 * group with a GUID in its name. The server state is shared between tests, so device totals are
 * read before a step and compared after it rather than against fixed numbers.
 */
namespace IXVEVO.Selbelia.Web.Tests
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Xml.Linq;
    using LocksmithBusinessLogic;

    using Newtonsoft.Json.Linq;

    using Xunit;

    using Status = global::Common.Status;

    /// <summary>
    /// Discovery, devices, groups, credentials, addresses and certificates, through the web API.
    /// </summary>
    public class DevicesTests
    {
        /// <summary>
        /// Kept as a string because it is spliced into URL paths and JSON bodies; the tests expect
        /// this group to hold every device and to refuse deletion and device removal.
        /// </summary>
        private static readonly string AllDevicesGroup = Store.AllDevicesGroupId.ToString();

        // Self-signed RSA-1024 certificate, CN=Devices Test Root, valid to 2126.
        private const string TestCertificate = "MIICFjCCAX+gAwIBAgIUBos3COnxvd8w56WffT3pdQLjVKgwDQYJKoZIhvcNAQELBQAwHDEaMBgGA1UEAwwRRGV2aWNlcyBUZXN0IFJvb3QwIBcNMjYxMjEzMTM1NTUwWhgPMjEyNjExMTkxMzU1NTBaMBwxGjAYBgNVBAMMEURldmljZXMgVGVzdCBSb290MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDTkvO0DPn6b9udt0c4Zp/ctXkQUlXC2trhRJpMzzpnZaY5KQbtedQauFH4simXOCjf+DD5dP4oBDz+9gNHUF9OfctYRHw2nfaWg9e2Ee1+R0O7Qkm3sW4m5hVNYz8SD+cTeNydQMDSlkgzeaaXrtmj7+ARakr1fzqOqyJutDQt5QIDAQABo1MwUTAdBgNVHQ4EFgQU5dLo58Wrarso2oyfXzPK3KrUzHAwHwYDVR0jBBgwFoAU5dLo58Wrarso2oyfXzPK3KrUzHAwDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOBgQBIh8nsBDM7d+9VeqQkRPCAzaDXuS6FHWwfrAeBRszFVVoc1VVBPF3YI38SwB4wMio8lPCYAeCtjwocKzf1o6gwOrrAwS2DuWKQrPSfteLGwCLygGJ3aU7Ehlxh0xxuzcx6HZjA843YaT2KBwD+bUpJk9sVhde+DlBBuMFVAlFmEg==";

        /// <summary>
        /// One generator shared by all tests; System.Random is not meant for concurrent calls, so
        /// Net locks it.
        /// </summary>
        private static readonly Random Random = new Random();
        /// <summary>
        /// Fetched once when the class is first used; Send falls back to it whenever no token is
        /// given.
        /// </summary>
        private static readonly string Admin = TestApi.Token("Administrator");

        /// <summary>
        /// A fresh 10.x.y. prefix, so each test discovers addresses no other test uses.
        /// </summary>
        private static string Net()
        {
            lock (Random)
            {
                // Second octet 1 to 254 and third 0 to 255, since Next excludes its upper bound,
                // giving 65,024 prefixes; callers append the last octet, e.g. "10.37.200." + "7".
                return "10." + Random.Next(1, 255) + "." + Random.Next(0, 256) + ".";
            }
        }

        private static HttpResponseMessage Send(HttpMethod method, string path, object body = null, string token = null)
        {
            // A null token means administrator, so a test that wants to act as a guest has to pass
            // the guest token explicitly.
            return TestApi.Send(method, path, body, token ?? Admin);
        }

        private static JArray Devices()
        {
            // includeGroups=true makes each device carry its group list; the cast throws if the
            // body is not a JSON array.
            return (JArray)Send(HttpMethod.Get, "devices?includeGroups=true").Json();
        }

        /// <summary>
        /// Discovers the addresses (into the group, if any) and answers the IDs of their devices.
        /// </summary>
        private static Guid[] Discover(string groupId, params string[] addresses)
        {
            // With no group, Guid.Empty is sent as the group ID.
            var response = Send(HttpMethod.Post, "discoveryJobs", new { GroupId = groupId ?? Guid.Empty.ToString(), DiscoveryType = "IPList", IpAddresses = addresses, DiscoveryJobName = "test" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            // Job creation is checked only through its status; the IDs come from reading back the
            // whole device list afterwards.
            var devices = Devices();
            // Results follow the order of the addresses argument, not of the device list, and
            // Single throws if an address matches no device or several, which is why each test
            // uses its own prefix. For Discover(g, net + "2", net + "1"), element 0 is the device
            // at .2.
            return addresses.Select(a => (Guid)devices.Single(d => (string)d["IPAddress"] == a)["Id"]).ToArray();
        }

        private static JObject Device(Guid id)
        {
            return (JObject)Send(HttpMethod.Get, "devices/" + id).Json();
        }

        private static JObject NewGroup(string parentId = null)
        {
            // A GUID in the name keeps it clear of the case-insensitive name conflict checked in
            // the groups test; Guid.Empty as parent makes a top-level group.
            var response = Send(HttpMethod.Post, "groups", new { Name = "Group " + Guid.NewGuid(), ParentGroupId = parentId ?? Guid.Empty.ToString() });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return (JObject)response.Json();
        }

        [Fact]
        public void DiscoveryJobsAddANewDeviceForEachNewAddressOfAListOrRange()
        {
            var net = Net();
            // The total is taken first because other tests add devices to the same server; only
            // the difference is asserted.
            var count = (int)Send(HttpMethod.Get, "allDevicesCount").Json()["Count"];
            var response = Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "IPList", IpAddresses = new[] { net + "1", net + "2", net + "3" }, DiscoveryJobName = "three" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            Assert.NotEqual(Guid.Empty, (Guid)response.Json()["DiscoveryJobId"]);
            Assert.Equal(count + 3, (int)Send(HttpMethod.Get, "allDevicesCount").Json()["Count"]);

            // Range .3 to .6 overlaps the list on .3, so only .4, .5 and .6 are new.
            response = Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "StartEndIPRange", StartIPRange = net + "3", EndIPRange = net + "6", DiscoveryJobName = "range" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            var mine = Devices().Where(d => ((string)d["IPAddress"]).StartsWith(net)).ToList();
            // Comparing the suffixes in order checks both that .3 was not added twice and that the
            // list returns this prefix's devices in the order 1 to 6.
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, mine.Select(d => ((string)d["IPAddress"]).Substring(net.Length)));
            // Freshly discovered devices are unassessed (0) and tagged New.
            Assert.All(mine, d => Assert.Equal(0, (int)d["AssessmentStatus"]));
            Assert.All(mine, d => Assert.Equal("New", (string)d["Tags"]["DeviceState"]));

            // A range across 127/128 is valid.
            var cross = Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "StartEndIPRange", StartIPRange = "127.255.255.255", EndIPRange = "128.0.0.0", DiscoveryJobName = "cross" });
            Assert.Equal(HttpStatusCode.Created, cross.StatusCode);
        }

        [Fact]
        public void DiscoveryJobsRejectBadAddressesRangesAndUnknownGroups()
        {
            var net = Net();
            var count = (int)Send(HttpMethod.Get, "allDevicesCount").Json()["Count"];
            // One invalid octet (300) rejects the whole list: the final count check shows .1 to .3
            // were not added either.
            var response = Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "IPList", IpAddresses = new[] { net + "1", net + "2", net + "3", net + "300" }, DiscoveryJobName = "bad" });
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("IPAddresses are not in valid format.", response.Json().ToString());
            // An empty address list is also a bad request.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "IPList", IpAddresses = new string[0], DiscoveryJobName = "empty" }).StatusCode);
            // Only the error text is checked for the backwards and oversized ranges, not the
            // status code.
            response = Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "StartEndIPRange", StartIPRange = net + "9", EndIPRange = net + "1", DiscoveryJobName = "backwards" });
            Assert.Contains("StartIPRange is greater than EndIPRange.", response.Json().ToString());
            response = Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "StartEndIPRange", StartIPRange = "10.0.0.1", EndIPRange = "10.2.0.1", DiscoveryJobName = "too big" });
            Assert.Contains("max allowed", response.Json().ToString());
            // A random group ID names no group, so the job gets 404 and, as the count check below
            // shows, adds no device.
            response = Send(HttpMethod.Post, "discoveryJobs", new { GroupId = Guid.NewGuid(), DiscoveryType = "IPList", IpAddresses = new[] { net + "1" }, DiscoveryJobName = "nogroup" });
            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            // Equal to the starting total: none of the rejected jobs created a device.
            Assert.Equal(count, (int)Send(HttpMethod.Get, "allDevicesCount").Json()["Count"]);
        }

        [Fact]
        public void DiscoveryJobUpdateNeedsAName()
        {
            // Even for an unknown job ID the missing name gives 400, not 404, so the name is
            // validated before the job is looked up.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Put, "discoveryJobs/" + Guid.NewGuid(), new { }).StatusCode);
        }

        [Fact]
        public void DiscoveryJobIsRenamedAndUnknownJobIs404()
        {
            // The job ID comes from the creation response, so no device lookup is needed.
            var job = (Guid)Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "IPList", IpAddresses = new[] { Net() + "1" }, DiscoveryJobName = "before" }).Json()["DiscoveryJobId"];
            Assert.True(Send(HttpMethod.Put, "discoveryJobs/" + job, new { Name = "after" }).IsSuccessStatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Put, "discoveryJobs/" + Guid.NewGuid(), new { Name = "after" }).StatusCode);
        }

        [Fact]
        public void DeviceIsReadByIdAndUnknownIdIs404()
        {
            var net = Net();
            var id = Discover(null, net + "7")[0];
            var device = Device(id);
            Assert.Equal(net + "7", (string)device["IPAddress"]);
            // A device that has only been discovered reports connectivity status 1.
            Assert.Equal(1, (int)device["ConnectivityStatus"]);
            // Expects the server to report the name of the machine running the tests as the
            // assessment server, so server and tests run on one host.
            Assert.Equal(Environment.MachineName, (string)device["AssessmentServerName"]);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "devices/" + Guid.NewGuid()).StatusCode);
        }

        [Fact]
        public void DeviceListGivesTheDevicesOfAGroupAndNeedsTheDevicePermission()
        {
            var net = Net();
            var group = NewGroup();
            // Addresses are passed out of order: ids[0] is .2 and ids[1] is .1.
            var ids = Discover((string)group["Id"], net + "2", net + "1");
            // A device outside the group, which the group listing must leave out.
            Discover(null, net + "3");
            var list = (JArray)Send(HttpMethod.Post, "deviceList", new { groupId = group["Id"], includeGroups = true }).Json();
            // The group's list holds exactly its two devices, with .1 first even though .2 was
            // discovered first.
            Assert.Equal(new[] { ids[1], ids[0] }, list.Select(d => (Guid)d["Id"]));
            Assert.Contains((string)group["Name"], list[0]["Groups"].Select(g => (string)g["Name"]));
            // Without includeGroups the Groups field comes back as JSON null, as the check below
            // shows, and the all-devices group lists every device.
            var all = (JArray)Send(HttpMethod.Post, "deviceList", new { groupId = AllDevicesGroup }).Json();
            Assert.Equal((int)Send(HttpMethod.Get, "allDevicesCount").Json()["Count"], all.Count);
            Assert.True(all[0]["Groups"].Type == JTokenType.Null);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "deviceList", new { groupId = Guid.NewGuid() }).StatusCode);

            // A guest is refused the device list and the device count but may still read devices
            // without groups.
            var guest = TestApi.Token("Guest");
            Assert.Equal(HttpStatusCode.Forbidden, Send(HttpMethod.Post, "deviceList", new { groupId = AllDevicesGroup }, guest).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, Send(HttpMethod.Get, "allDevicesCount", token: guest).StatusCode);
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Get, "devices?includeGroups=false", token: guest).StatusCode);
        }

        [Fact]
        public void DeleteDevicesRemovesThemEverywhereButNoneForAnUnknownId()
        {
            var net = Net();
            var group = NewGroup();
            var ids = Discover((string)group["Id"], net + "1", net + "2");
            // One unknown ID fails the whole request: the group still counts both devices
            // afterwards, so ids[0] was not deleted.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Delete, "devices", new[] { ids[0], Guid.NewGuid() }).StatusCode);
            Assert.Equal(2, (int)Send(HttpMethod.Get, "groups/" + group["Id"]).Json()["DevicesCount"]);
            // Once deleted, the device is gone from direct reads, from its group's count and from
            // the device list.
            Assert.True(Send(HttpMethod.Delete, "devices", new[] { ids[0] }).IsSuccessStatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "devices/" + ids[0]).StatusCode);
            Assert.Equal(1, (int)Send(HttpMethod.Get, "groups/" + group["Id"]).Json()["DevicesCount"]);
            Assert.DoesNotContain(Devices(), d => (Guid)d["Id"] == ids[0]);
        }

        [Fact]
        public void DeviceCredentialsAreSetCopiedAndTheirSecretsNotEchoed()
        {
            var net = Net();
            var ids = Discover(null, net + "1", net + "2", net + "3");
            // Password plus Set and Updated flags; the server returns only the flags, never the
            // password.
            var ews = new { Ewscredential = new { Password = "s3cret-ews", IsPasswordSet = true, IsPasswordUpdated = true } };
            Assert.True(Send(HttpMethod.Put, "devices/" + ids[0] + "/credentials", ews).IsSuccessStatusCode);
            var credential = Send(HttpMethod.Get, "devices/" + ids[0] + "/credentials").Json();
            Assert.True((bool)credential["Ewscredential"]["IsPasswordSet"]);
            // Parts not sent stay unset.
            Assert.False((bool)credential["Pjlcredential"]["IsPasswordSet"]);
            // The secret text appears nowhere in the returned JSON.
            Assert.DoesNotContain("s3cret", credential.ToString());
            // After the EWS password is set the device reports HasCredentials.
            Assert.True((bool)Device(ids[0])["HasCredentials"]);

            // Copies the credentials of ids[0] to each listed device, so ids[1] then has the EWS
            // password.
            Assert.True(Send(HttpMethod.Post, "devices/" + ids[0] + "/copyAndPasteCredentials", new[] { ids[1] }).IsSuccessStatusCode);
            Assert.True((bool)Send(HttpMethod.Get, "devices/" + ids[1] + "/credentials").Json()["Ewscredential"]["IsPasswordSet"]);

            // Bulk update for ids[1] and ids[2] carrying only an SNMPv3 part.
            var snmp = new { DeviceIds = new[] { ids[1], ids[2] }, credential = new { SnmpV3Devicecredential = new { UserName = "snmp-user", IsSnmpV3UserNameSet = true, IsSnmpV3UserNameUpdated = true, AuthenticationPassword = "s3cret-auth", IsSnmpV3AuthenticationPasswordSet = true, IsSnmpV3AuthenticationPasswordUpdated = true } } };
            Assert.True(Send(HttpMethod.Put, "deviceCredentials", snmp).IsSuccessStatusCode);
            credential = Send(HttpMethod.Get, "devices/" + ids[1] + "/credentials").Json();
            Assert.Equal("snmp-user", (string)credential["SnmpV3Devicecredential"]["UserName"]);
            Assert.True((bool)credential["SnmpV3Devicecredential"]["IsSnmpV3AuthenticationPasswordSet"]);
            // ids[1] keeps the EWS password it got by copy, so a bulk update leaves the parts it
            // does not carry.
            Assert.True((bool)credential["Ewscredential"]["IsPasswordSet"]);
            Assert.DoesNotContain("s3cret", credential.ToString());
            // ids[2] never had an EWS password and the bulk update did not give it one.
            Assert.False((bool)Send(HttpMethod.Get, "devices/" + ids[2] + "/credentials").Json()["Ewscredential"]["IsPasswordSet"]);

            // Every credential endpoint answers 404 for an unknown device ID.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "devices/" + Guid.NewGuid() + "/credentials").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Put, "devices/" + Guid.NewGuid() + "/credentials", ews).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "devices/" + Guid.NewGuid() + "/copyAndPasteCredentials", new[] { ids[1] }).StatusCode);
            // The anonymous member takes the name credential from snmp.credential.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Put, "deviceCredentials", new { DeviceIds = new[] { Guid.NewGuid() }, snmp.credential }).StatusCode);
            // Marking the password as set and updated without a password value is rejected.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Put, "devices/" + ids[2] + "/credentials", new { Ewscredential = new { IsPasswordSet = true, IsPasswordUpdated = true } }).StatusCode);
        }

        [Fact]
        public void GlobalCredentialsChangeOnlyTheUpdatedPartsAndHideSecrets()
        {
            // This PUT sends only the SNMPv1 read community part.
            var put = Send(HttpMethod.Put, "globalCredentials", new { SnmpV1ReadCommunityDevicecredential = new { ReadCommunityName = "s3cret-public", IsSnmpV1GetCommunityNameSet = true, IsSnmpV1GetCommunityNameUpdated = true } });
            Assert.True(put.IsSuccessStatusCode);
            // A second PUT sends only the PJL part; its response is not checked, the read below
            // is.
            Send(HttpMethod.Put, "globalCredentials", new { Pjlcredential = new { Password = "s3cret-pjl", IsPasswordSet = true, IsPasswordUpdated = true } });
            var credential = Send(HttpMethod.Get, "globalCredentials").Json();
            Assert.True((bool)credential["SnmpV1ReadCommunityDevicecredential"]["IsSnmpV1GetCommunityNameSet"]);
            // Both parts are set, so the second PUT did not clear the first.
            Assert.True((bool)credential["Pjlcredential"]["IsPasswordSet"]);
            Assert.DoesNotContain("s3cret", credential.ToString());

            // Clearing a part: empty password, Set false and Updated true.
            Send(HttpMethod.Put, "globalCredentials", new { Pjlcredential = new { Password = string.Empty, IsPasswordSet = false, IsPasswordUpdated = true } });
            credential = Send(HttpMethod.Get, "globalCredentials").Json();
            Assert.False((bool)credential["Pjlcredential"]["IsPasswordSet"]);
            // The SNMPv1 part, absent from that PUT, is still set.
            Assert.True((bool)credential["SnmpV1ReadCommunityDevicecredential"]["IsSnmpV1GetCommunityNameSet"]);
        }

        [Fact]
        public void TlsEnforcementAssessmentStateAndTagAreRecordedOnTheDevices()
        {
            var net = Net();
            var ids = Discover(null, net + "1", net + "2");
            // The device ID array is the whole body.
            Assert.True(Send(HttpMethod.Post, "devices/enableTlsEnforcement", ids).IsSuccessStatusCode);
            Assert.True((bool)Device(ids[1])["EnforceSslCertifcateValidation"]);
            Assert.True(Send(HttpMethod.Post, "devices/disableTlsEnforcement", new[] { ids[1] }).IsSuccessStatusCode);
            Assert.False((bool)Device(ids[1])["EnforceSslCertifcateValidation"]);
            // Disabling ids[1] left ids[0] enforced.
            Assert.True((bool)Device(ids[0])["EnforceSslCertifcateValidation"]);

            Assert.True(Send(HttpMethod.Post, "devices/setToUnassessed", ids).IsSuccessStatusCode);
            Assert.Equal(0, (int)Device(ids[0])["AssessmentStatus"]);

            // Tag key and value are sent in lower case; the value comes back as Old, and ids[1]
            // keeps its New tag.
            Assert.True(Send(HttpMethod.Post, "devices/setTag", new { deviceIds = new[] { ids[0] }, Tags = new { devicestate = "old" } }).IsSuccessStatusCode);
            Assert.Equal("Old", (string)Device(ids[0])["Tags"]["DeviceState"]);
            Assert.Equal("New", (string)Device(ids[1])["Tags"]["DeviceState"]);
            // Setting DeviceState to New is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Post, "devices/setTag", new { deviceIds = ids, Tags = new { DeviceState = "New" } }).StatusCode);

            var unknown = new[] { ids[1], Guid.NewGuid() };
            // A list with one unknown ID fails as a whole: ids[1] stays unenforced.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "devices/enableTlsEnforcement", unknown).StatusCode);
            Assert.False((bool)Device(ids[1])["EnforceSslCertifcateValidation"]);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "devices/setToUnassessed", unknown).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "devices/setTag", new { deviceIds = unknown, Tags = new { DeviceState = "Old" } }).StatusCode);
        }

        [Fact]
        public void ExportGivesTheXmlOfTheListedDevices()
        {
            var net = Net();
            var ids = Discover(null, net + "1", net + "2");
            var xml = (string)Send(HttpMethod.Post, "devices/export", ids).Json()["XMLData"];
            // The XML is returned as a string inside JSON, with the declaration and root element
            // followed directly by the first Device, no whitespace between.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-8\"?><HP_IPSC_Devices><Device>", xml);
            var devices = XDocument.Parse(xml).Root.Elements("Device").ToList();
            // Devices appear in the order of the IDs posted.
            Assert.Equal(new[] { net + "1", net + "2" }, devices.Select(d => (string)d.Element("IpAddress")));
            // A device that was only discovered has no connectivity information and is marked new.
            Assert.Equal("NoInformation", (string)devices[0].Element("ConnectivityStatusText"));
            Assert.Equal("true", (string)devices[0].Element("IsNewDevice"));
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "devices/export", new[] { Guid.NewGuid() }).StatusCode);
        }

        [Fact]
        public void GroupsAreCreatedListedReadRenamedAndDeletedWithUniqueNames()
        {
            var group = NewGroup();
            var id = (string)group["Id"];
            // Names are unique regardless of case: the upper-case copy of an existing name gives
            // 409.
            Assert.Equal(HttpStatusCode.Conflict, Send(HttpMethod.Post, "groups", new { Name = ((string)group["Name"]).ToUpper() }).StatusCode);
            // A slash in the name is rejected.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Post, "groups", new { Name = "bad/name" }).StatusCode);
            var child = NewGroup(id);
            Assert.Equal((string)group["Name"], (string)child["ParentGroupName"]);
            // Guests may list groups; the all-devices group comes first.
            var groups = (JArray)Send(HttpMethod.Get, "groups", token: TestApi.Token("Guest")).Json();
            Assert.Equal(Store.AllDevicesGroupName, (string)groups[0]["Name"]);
            Assert.Contains(groups, g => (string)g["Id"] == id);

            var name = "Renamed " + Guid.NewGuid();
            // Renaming with IsAutoGroup and a filter makes it an automatic group, which reads back
            // as GroupType 1.
            Assert.True(Send(HttpMethod.Put, "groups/" + id, new { Name = name, IsAutoGroup = true, filterCriteria = "Model Contains M4" }).IsSuccessStatusCode);
            group = (JObject)Send(HttpMethod.Get, "groups/" + id).Json();
            Assert.Equal(name, (string)group["Name"]);
            Assert.Equal("Model Contains M4", (string)group["filterCriteria"]);
            Assert.Equal(1, (int)group["GroupType"]);
            // Renaming another group to a taken name also conflicts.
            Assert.Equal(HttpStatusCode.Conflict, Send(HttpMethod.Put, "groups/" + child["Id"], new { Name = name }).StatusCode);
            // Making a group a child of its own child would form a loop and is rejected.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Put, "groups/" + id, new { Name = "Loop", ParentGroupId = child["Id"] }).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Delete, "groups/" + AllDevicesGroup).StatusCode);

            // Deleting the parent also removes its child group, as the next reads show.
            Assert.True(Send(HttpMethod.Delete, "groups/" + id).IsSuccessStatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "groups/" + id).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "groups/" + child["Id"]).StatusCode);
            // After deletion both an update and a second delete give 404.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Put, "groups/" + id, new { Name = "x" }).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Delete, "groups/" + id).StatusCode);
        }

        [Fact]
        public void DevicesAreAddedToAndRemovedFromGroupsAndSubGroups()
        {
            var net = Net();
            var parent = NewGroup();
            var child = NewGroup((string)parent["Id"]);
            var ids = Discover(null, net + "1", net + "2");
            // Both devices go into the parent and into its child.
            Assert.True(Send(HttpMethod.Post, "groups/" + parent["Id"] + "/devices", ids).IsSuccessStatusCode);
            Assert.True(Send(HttpMethod.Post, "groups/" + child["Id"] + "/devices", ids).IsSuccessStatusCode);
            Assert.Equal(2, (int)Send(HttpMethod.Get, "groups/" + child["Id"]).Json()["DevicesCount"]);

            // Removal without RemoveFromChildrenGroups touches only the named group: the parent
            // drops to 1, the child keeps 2.
            Assert.True(Send(HttpMethod.Delete, "groups/" + parent["Id"] + "/devices", new { DeviceIds = new[] { ids[0] } }).IsSuccessStatusCode);
            Assert.Equal(1, (int)Send(HttpMethod.Get, "groups/" + parent["Id"]).Json()["DevicesCount"]);
            Assert.Equal(2, (int)Send(HttpMethod.Get, "groups/" + child["Id"]).Json()["DevicesCount"]);
            // With RemoveFromChildrenGroups, ids[1] leaves the parent and the child, leaving the
            // parent at 0 and the child with only ids[0].
            Send(HttpMethod.Delete, "groups/" + parent["Id"] + "/devices", new { DeviceIds = new[] { ids[1] }, RemoveFromChildrenGroups = true });
            Assert.Equal(0, (int)Send(HttpMethod.Get, "groups/" + parent["Id"]).Json()["DevicesCount"]);
            Assert.Equal(1, (int)Send(HttpMethod.Get, "groups/" + child["Id"]).Json()["DevicesCount"]);

            // The all-devices group's count equals the server total.
            var all = Send(HttpMethod.Get, "groups/" + AllDevicesGroup).Json();
            Assert.Equal((int)Send(HttpMethod.Get, "allDevicesCount").Json()["Count"], (int)all["DevicesCount"]);
            // Devices cannot be removed from the all-devices group.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Delete, "groups/" + AllDevicesGroup + "/devices", new { DeviceIds = ids }).StatusCode);
            // An unknown device or an unknown group gives 404.
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "groups/" + parent["Id"] + "/devices", new[] { Guid.NewGuid() }).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Post, "groups/" + Guid.NewGuid() + "/devices", ids).StatusCode);
        }

        [Fact]
        public void GroupFilterMetadataListsPropertiesFunctionsAndOperators()
        {
            var metadata = Send(HttpMethod.Get, "groups/filterMetadata").Json();
            // Two operators, and a property whose numeric Name is 2 supports four functions.
            Assert.Equal(2, metadata["SupportedOperators"].Count());
            Assert.Contains(metadata["GroupFilterProperties"], p => (int)p["Name"] == 2 && p["SupportedFunctions"].Count() == 4);
        }

        [Fact]
        public void AddressesAreResolvedOrReportedAsFailuresAndParsed()
        {
            // Entries may give a host name or an address, and each gets its own Status instead of
            // failing the request; .invalid is a reserved top-level domain that never resolves.
            var answer = (JArray)Send(HttpMethod.Post, "resolveAddresses", new object[] { new { HostName = "localhost" }, new { HostName = "no-such-host.invalid" }, new { IPAddress = "127.0.0.1" } }).Json();
            Assert.Equal("127.0.0.1", (string)answer[0]["IPAddress"]);
            Assert.Equal(Status.Success, (Status)(int)answer[0]["Status"]);
            Assert.Equal(Status.Failure, (Status)(int)answer[1]["Status"]);
            Assert.False(string.IsNullOrEmpty((string)answer[1]["ErrorMessage"]));
            // For an address entry the host name is filled in.
            Assert.False(string.IsNullOrEmpty((string)answer[2]["HostName"]));
            // A malformed address fails the whole request with 400, unlike an unresolvable host.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Post, "resolveAddresses", new[] { new { IPAddress = "1.2.3" } }).StatusCode);

            var parsed = Send(HttpMethod.Post, "parseToIPAddress", new { IPAddress = "10.1" }).Json();
            // Short forms are expanded as in classic dotted-address parsing, where the last part
            // fills the remaining bytes: 10.1 becomes 10.0.0.1.
            Assert.Equal("10.0.0.1", (string)parsed["IPAddress"]);
            Assert.Equal(Status.Success, (Status)(int)parsed["Status"]);
            // Text that is not an address gives Status Failure in the body.
            Assert.Equal(Status.Failure, (Status)(int)Send(HttpMethod.Post, "parseToIPAddress", new { IPAddress = "printer" }).Json()["Status"]);
        }

        [Fact]
        public void CertificatesAreReadFromBase64AndListed()
        {
            var response = Send(HttpMethod.Post, "certificates", new { Base64EncodedString = TestCertificate });
            // Upload returns 201 with the parsed certificate; the expected thumbprint and serial
            // are those of TestCertificate.
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            var certificate = response.Json();
            Assert.Equal("CN=Devices Test Root", (string)certificate["SubjectName"]);
            Assert.Equal("16D4CA74859A7F7C680B7A409AD015B8E222A37C", (string)certificate["Thumbprint"]);
            Assert.Equal("068B3708E9F1BDDF30E7A59F7D3DE97502E354A8", (string)certificate["SerialNumber"]);
            Assert.Equal("RSA (1024)", (string)certificate["PublicKeyAlgorithm"]);
            // At least one extension is marked critical.
            Assert.Contains(certificate["Extensions"], e => (bool)e["IsCritical"]);
            // The uploaded certificate then appears in the list by thumbprint.
            Assert.Contains((JArray)Send(HttpMethod.Get, "certificates").Json(), c => (string)c["Thumbprint"] == (string)certificate["Thumbprint"]);
            // Both bad inputs give 400: one is well-formed Base64, the other is not Base64 at all.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Post, "certificates", new { Base64EncodedString = "bm90IGEgY2VydGlmaWNhdGU=" }).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Post, "certificates", new { Base64EncodedString = "not base64!" }).StatusCode);

            // The root-certificate endpoint answers a bare JSON true, both for a real certificate
            // and for an empty string with BoolValue set.
            Assert.True((bool)Send(HttpMethod.Post, "certificates/rootCertificate", new { Base64EncodedStringsArray = new[] { TestCertificate } }).Json());
            Assert.True((bool)Send(HttpMethod.Post, "certificates/rootCertificate", new { Base64EncodedStringsArray = new[] { string.Empty }, BoolValue = true }).Json());
        }
    }
}
