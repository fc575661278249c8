/*
 * Checks licensing through the web API and the Locksmith service while no licence is installed.
 * Devices come from discovery jobs posted through the web API; one test writes straight into the
 * shared Store under its lock to set up licensed devices, and another opens a raw service channel
 * with no token to check that the service refuses it.
 */
namespace IXVEVO.Selbelia.Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.ServiceModel;

    using LocksmithBusinessLogic;
    using LocksmithBusinessLogic.LocksmithService;

    using LocksmithCore;

    using Xunit;

    using Status = global::Common.Status;

    /// <summary>
    /// Licences and jobs that go through the in-process Locksmith service; no licence is ever installed.
    /// </summary>
    public class LicenseTests
    {
        /// <summary>
        /// Discovers the addresses through the web API and answers the IDs of their devices.
        /// </summary>
        private static List<Guid> Discover(params string[] addresses)
        {
            var admin = TestApi.Token("Administrator");
            TestApi.Send(HttpMethod.Post, "discoveryJobs", new { DiscoveryType = "IPList", IpAddresses = addresses, DiscoveryJobName = "lt discovery" }, admin);
            var devices = TestApi.Send(HttpMethod.Get, "devices?includeGroups=false", token: admin).Json();
            // Single throws unless each address matches exactly one device, and the ids are
            // returned in the order of the addresses given.
            return addresses.Select(a => (Guid)devices.Single(d => (string)d["IPAddress"] == a)["Id"]).ToList();
        }

        [Fact]
        public void LicensesReadAsUnlicensedAndAddingOneIsRefused()
        {
            // A Guest token can read the licence details; every count and status reads 0.
            var details = TestApi.Send(HttpMethod.Get, "licenses", token: TestApi.Token("Guest")).Json();
            Assert.Equal(0, (int)details["LicenseType"]);
            Assert.Equal(0, (int)details["TotalLicenses"]);
            Assert.Equal(0, (int)details["LicenseServerConnectionStatus"]);

            var added = TestApi.Send(HttpMethod.Post, "licenses", new { LicenseData = "LICENSE-KEY-1234" }, TestApi.Token("Administrator"));
            // The add request is accepted with 201, and the refusal shows up only as
            // Status.Failure in the body.
            Assert.Equal(HttpStatusCode.Created, added.StatusCode);
            Assert.Equal(Status.Failure, (Status)(int)added.Json());
            // An empty key fails validation before anything is tried.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "licenses", new { LicenseData = "" }, TestApi.Token("Administrator")).StatusCode);
        }

        [Fact]
        public void AssignLicenseFailsEachDiscoveredDeviceAndRefusesUnknownDevices()
        {
            var devices = Discover("10.5.1.1", "10.5.1.2");
            var admin = TestApi.Token("Administrator");
            var result = TestApi.Send(HttpMethod.Post, "devices/assignLicense", devices, admin);
            Assert.Equal(HttpStatusCode.Created, result.StatusCode);
            // No licences exist, so none are assigned and none are left.
            Assert.Equal(0, (int)result.Json()["LicensesAssigned"]);
            Assert.Equal(0, (int)result.Json()["LicensesAvailable"]);
            Assert.False((bool)TestApi.Send(HttpMethod.Get, "devices/" + devices[0], token: admin).Json()["IsLicensed"]);
            // One unknown id in the list makes the whole request a bad request.
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Post, "devices/assignLicense", new[] { devices[0], Guid.NewGuid() }, admin).StatusCode);
        }

        [Fact]
        public void UnlicenseNotSupportedDevicesWorksOnTheGroupAndAnUnknownGroupIs404()
        {
            var devices = Discover("10.5.2.1", "10.5.2.2");
            // Both devices are marked licensed and only the first is marked not supported, under
            // Store.Sync so the writes do not interleave with other users of the lock.
            lock (Store.Sync)
            {
                Store.Devices[devices[0]].IsLicensed = Store.Devices[devices[1]].IsLicensed = true;
                Store.Devices[devices[0]].IsDeviceSupported = global::Common.LSSupportedStatus.NotSupported;
            }

            var admin = TestApi.Token("Administrator");
            Assert.Equal(HttpStatusCode.Created, TestApi.Send(HttpMethod.Post, "unlicenseNotSupportedDevices/" + Store.AllDevicesGroupId, null, admin).StatusCode);
            // Only the not-supported device loses its licence; the supported one keeps it.
            Assert.False(Store.Devices[devices[0]].IsLicensed);
            Assert.True(Store.Devices[devices[1]].IsLicensed);
            Assert.Equal(HttpStatusCode.NotFound, TestApi.Send(HttpMethod.Post, "unlicenseNotSupportedDevices/" + Guid.NewGuid(), null, admin).StatusCode);
        }

        [Fact]
        public void TheServiceRefusesCallsWithoutAnAccessToken()
        {
            // The answer is not checked; only the call to the web API matters here, made before
            // the service channel is opened.
            TestApi.Send(HttpMethod.Get, "productInfo");
            // Transport security with no access token attached, so the service sees an anonymous
            // caller.
            var binding = new NetTcpBinding(SecurityMode.Transport);
            var channel = new ChannelFactory<ILocksmithService>(binding, "net.tcp://localhost:8003/LocksmithService/").CreateChannel();
            // The refusal arrives as a typed fault, FaultException<FaultPermissionDenied>, which
            // Assert.Throws matches exactly.
            Assert.Throws<FaultException<FaultPermissionDenied>>(() => channel.GetLicenseDetails());
            ((IClientChannel)channel).Abort();
        }
    }
}
