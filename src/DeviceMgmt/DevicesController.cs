using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Linq;

using BusinessObjects;

using Common;

using IXVEVO.Selbelia.Web.Authentication;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using LocksmithBusinessLogic.DeviceMgmt;
using Microsoft.Practices.Unity.Utility;
using LocksmithBusinessLogic.Notification;
using IXVEVO.Selbelia.Web.ServiceProxy;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    /// <summary>
    /// The device controller is used to get a list of devices.
    /// </summary>
    public class DevicesController : ApiController
    {
        /// <summary>
        /// Injected by the container; every endpoint except AssignLicense goes through it.
        /// </summary>
        private readonly IDeviceManager deviceManager;

        public DevicesController(IDeviceManager deviceMgr)
        {
            this.deviceManager = deviceMgr;
        }

        /// <summary>
        /// Gets specific device details by device Id.
        /// </summary>
        /// <param name="id">Device Id</param>
        /// <returns>Device</returns>
        [Route("api/v1/devices/{id:guid}")]
        [HttpGet]
        public DeviceDetails Get(Guid id)
        {
            // Stays null when the device is not found, so the response is an empty body rather
            // than an error.
            DeviceDetails device = null;

            DeviceVO deviceVO = this.deviceManager.GetDevice(id);

            if (deviceVO != null)
            {
                device = deviceVO.ToWebDeviceDetails();
            }

            return device;
        }

        /// <summary>
        /// Retrieve status filtered list of devices.
        /// </summary>
        /// <param name="includeGroups">Whether or not to include Device groups or not.</param>
        /// <returns>List of device</returns>
        [PublicApi]
        [RequirePermission(PermissionsType.ReadOnly)]
        [HttpGet]
        [Route("api/v1/devices")]
        public List<Device> Get([FromUri]bool includeGroups)
        {
            // includeGroups is bound from the query string and decides whether group lists are
            // loaded.
            List<LocksmithBusinessLogic.DeviceMgmt.DeviceDetails> devices = this.deviceManager.GetAllDevices(includeGroups);
            return DeviceExtensions.ToWebDeviceList(devices);
        }

        /// <summary>
        /// Delete a list of devices. 
        /// </summary>
        /// <param name="deviceIds">IDs of devices.</param>
        [PublicApi]
        [HttpDelete]
        [Route("api/v1/devices")]
        public void Delete(List<Guid> deviceIds)
        {
            this.deviceManager.DeleteDevices(deviceIds);
        }


        /// <summary>
        /// Gets creadentials for a specific device.
        /// </summary>
        /// <param name="id">Device Id.</param>
        /// <returns>Credentials for a specific device.</returns>
        [Route("api/v1/devices/{id}/credentials")]
        [HttpGet]
        [PublicApi]
        public Credential GetCredential(Guid id)
        {
            // The result is used without a null check, so an unknown id fails in the conversion.
            CredentialsSetRequestVO credentialRequest = this.deviceManager.GetDeviceCredential(id);
            return credentialRequest.ToWebCredential();
        }

        /// <summary>
        /// Sets credentials for a specific device.
        /// </summary>
        /// <param name="id">Device Id.</param>
        /// <param name="credential">Credential for each protocol.</param>
        [Route("api/v1/devices/{id}/credentials")]
        [HttpPut]
        [PublicApi]
        public void SetCredential(Guid id, Credential credential)
        {
            // The conversion below dereferences the credential, so null is rejected first.
            Guard.ArgumentNotNull(credential, "credential");
            
            LSCredential lsCredential = credential.ToLSCredential();
            this.deviceManager.SetDeviceCredential(id, lsCredential);
        }

        /// <summary>
        /// Copies credentials from a device and applies to a list of devices.
        /// </summary>
        /// <param name="id">Device Id to copy credential from.</param>
        /// <param name="deviceIds">List of device Ids.</param>
        [PublicApi]
        [HttpPost]
        [Route("api/v1/devices/{id}/copyAndPasteCredentials")]
        public void CopyAndPasteCredentials(Guid id, List<Guid> deviceIds)
        {
            Guard.ArgumentNotNull(deviceIds, "deviceIds");
            this.deviceManager.CopyAndPasteCredentials(id, deviceIds);
        }

        /// <summary>
        /// Enable TLS enforcement for a list of devices.
        /// </summary>
        /// <param name="deviceIds">List of device Ids.</param>
        [Route("api/v1/devices/enableTlsEnforcement")]
        [HttpPost]
        [PublicApi]
        public void EnableTlsEnforcement(List<Guid> deviceIds)
        {
            Guard.ArgumentNotNull(deviceIds, "deviceIds");
            this.deviceManager.SetDeviceTlsEnforcement(true, deviceIds);
        }

        /// <summary>
        /// Disable TLS enforcement for a list of devices.
        /// </summary>
        /// <param name="deviceIds">List of device Ids.</param>
        [Route("api/v1/devices/disableTlsEnforcement")]
        [HttpPost]
        [PublicApi]
        public void DisableTlsEnforcement(List<Guid> deviceIds)
        {
            Guard.ArgumentNotNull(deviceIds, "deviceIds");
            this.deviceManager.SetDeviceTlsEnforcement(false, deviceIds);
        }

        /// <summary>
        /// Assign licenses to a list of devices.
        /// </summary>
        /// <param name="deviceIds">List of device IDs.</param>
        /// <returns>Number of licenses assigned and number of available licenses.</returns>

        [Route("api/v1/devices/assignLicense")]
        [HttpPost]
        public AssignLicenseResults AssignLicense(List<Guid> deviceIds)
        {
            // AssignLicense uses a service client directly instead of the device manager; the
            // using block disposes the client on every path.
            Guard.ArgumentNotNull(deviceIds, nameof(deviceIds));

            using (var lsServiceClient = new LocksmithServiceClient())
            {
                return lsServiceClient.AssignLicenses(deviceIds);
            }
        }

        /// <summary>
        /// Set a list of devices to unassessed.
        /// </summary>
        /// <param name="deviceIds">List of device IDs.</param>
        [Route("api/v1/devices/setToUnassessed")]
        [HttpPost]
        public void UnassessedDevices(List<Guid> deviceIds)
        {
            Guard.ArgumentNotNull(deviceIds, nameof(deviceIds));
            this.deviceManager.SetDeviceToUnassessed(deviceIds);
        }

        /// <summary>
        /// Gets details of devices.
        /// </summary>
        /// <param name="deviceIds">List of device IDs.</param>
        /// <returns>Devices details.</returns>        
        [Route("api/v1/devices/export")]
        [HttpPost]
        public DevicesExportData ExportDevices(List<Guid> deviceIds)
        {
            Guard.ArgumentNotNull(deviceIds, nameof(deviceIds));
            List<LocksmithBusinessLogic.DeviceMgmt.DeviceExportDetails> deviceExportListBL = this.deviceManager.GetDevicesExportData(deviceIds);
            return DeviceExtensions.ToWebDevicesExportData(deviceExportListBL);
        }

        /// <summary>
        /// Marks the devices to old state
        /// </summary>        
        /// <param name="devicesTags">Devices Ids, List of KeyValuePair</param>        
        [Route("api/v1/devices/setTag")]
        [HttpPost]
        public void setTag(DevicesTags devicesTags)
        {
            Guard.ArgumentNotNull(devicesTags, nameof(devicesTags));
            Guard.ArgumentNotNull(devicesTags.deviceIds, "devicesTags.Ids");
            Guard.ArgumentNotNull(devicesTags.Tags, "devicesTags.Tags");

            // Exactly one tag is required; an empty or multi-entry dictionary is rejected.
            if (devicesTags.Tags.Count != 1)
            {
                throw new ArgumentException("Tags should have at least one tag value");
            }

            // Key and value matching is case-insensitive, so "devicestate" with "old" is accepted.
            // A null tag value throws on ToUpper.
            List<KeyValuePair<string, string>> deviceStates = devicesTags.Tags.Where(tg => tg.Key.ToUpper() == "DEVICESTATE").ToList();
            // Only moving devices to "Old" is supported; there is no path back to "New".
            if (deviceStates.Count != 1 || deviceStates[0].Value.ToUpper() != "OLD")
            {
                throw new ArgumentException("DeviceState should be requested with value as Old.");
            }

            this.deviceManager.SetDeviceToNotNew(devicesTags.deviceIds);
        }
    }

}
