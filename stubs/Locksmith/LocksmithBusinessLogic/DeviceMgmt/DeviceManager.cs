// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DeviceMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BusinessObjects;
using Common;
using LocksmithBusinessLogic.CredentialMgmt;
using LocksmithBusinessLogic.GroupMgmt;
using LocksmithCore;

namespace LocksmithBusinessLogic.DeviceMgmt
{
    /// <summary>
    /// The devices of the store (discovery adds them). States that would come from the printers
    /// are only recorded; an unknown device ID throws ExceptionNotFound.
    /// </summary>
    public class DeviceManager : IDeviceManager
    {
        public DeviceVO GetDevice(Guid id)
        {
            lock (Store.Sync)
            {
                return Find(new List<Guid> { id })[0];
            }
        }

        public List<DeviceDetails> GetAllDevices(bool includeGroups)
        {
            return GetDevices(new QueryFilterDeviceVO(), includeGroups);
        }

        /// <summary>
        /// The devices of filter.GroupID (all devices for an empty ID), narrowed to filter.DeviceIDs
        /// when it names any, in address order.
        /// </summary>
        public List<DeviceDetails> GetDevices(QueryFilterDeviceVO filter, bool includeGroups)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            lock (Store.Sync)
            {
                IEnumerable<DeviceVO> devices = Store.Devices.Values;
                if (filter.GroupID != Guid.Empty)
                {
                    var members = Store.GroupDevices[GroupManager.Find(filter.GroupID).ID];
                    devices = devices.Where(d => members.Contains(d.ID));
                }

                if (filter.DeviceIDs != null && filter.DeviceIDs.Count > 0)
                {
                    devices = devices.Where(d => filter.DeviceIDs.ContainsKey(d.ID));
                }

                return devices.OrderBy(d => SortKey(d.IPAddress)).Select(d => ToDetails(d, includeGroups)).ToList();
            }
        }

        public int AllDevicesCount()
        {
            lock (Store.Sync)
            {
                return Store.Devices.Count;
            }
        }

        public void DeleteDevices(List<Guid> deviceIds)
        {
            lock (Store.Sync)
            {
                foreach (var device in Find(deviceIds))
                {
                    Store.Devices.Remove(device.ID);
                    Store.DeviceCredentials.Remove(device.ID);
                    Store.DeviceChanged.Remove(device.ID);
                    foreach (var members in Store.GroupDevices.Values)
                    {
                        members.Remove(device.ID);
                    }
                }
            }
        }

        public CredentialsSetRequestVO GetDeviceCredential(Guid id)
        {
            lock (Store.Sync)
            {
                CredentialsVO own;
                Store.DeviceCredentials.TryGetValue(Find(new List<Guid> { id })[0].ID, out own);
                return new CredentialsSetRequestVO { CredentialsVO = CredentialManager.Copy(own ?? new CredentialsVO()) };
            }
        }

        public void SetDeviceCredential(Guid id, LSCredential credential)
        {
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }

            Update(new List<Guid> { id }, d => CredentialManager.SetOnDevice(d, credential));
        }

        public void CopyAndPasteCredentials(Guid sourceDeviceId, List<Guid> deviceIds)
        {
            lock (Store.Sync)
            {
                CredentialsVO own;
                Store.DeviceCredentials.TryGetValue(Find(new List<Guid> { sourceDeviceId })[0].ID, out own);
                Update(deviceIds, d =>
                {
                    Store.DeviceCredentials[d.ID] = CredentialManager.Copy(own ?? new CredentialsVO());
                    d.HasCredentialsSet = CredentialManager.IsAnySet(Store.DeviceCredentials[d.ID]);
                });
            }
        }

        public void SetDeviceTlsEnforcement(bool enforce, List<Guid> deviceIds)
        {
            Update(deviceIds, d => d.EnforceSslCertifcateValidation = enforce);
        }

        public void SetDeviceToUnassessed(List<Guid> deviceIds)
        {
            Update(deviceIds, d =>
            {
                d.UIAssessmentStatus = UIAssessmentStatus.NotAssessed;
                d.LastAssessed = default(DateTime);
                d.LastAssessedPolicyName = null;
                d.NumberRecommendations = 0;
            });
        }

        public void SetDeviceToNotNew(List<Guid> deviceIds)
        {
            Update(deviceIds, d => d.IsNewDevice = false);
        }

        /// <summary>
        /// Export rows of the listed devices (of every device for an empty list).
        /// </summary>
        public List<DeviceExportDetails> GetDevicesExportData(List<Guid> deviceIds)
        {
            lock (Store.Sync)
            {
                var devices = deviceIds != null && deviceIds.Count == 0 ? Store.Devices.Values.OrderBy(d => SortKey(d.IPAddress)).ToList() : Find(deviceIds);
                return devices.Select(d => new DeviceExportDetails
                {
                    MaxAssessmentStatus = (int)d.UIAssessmentStatus,
                    ConnectivityStatus = (int)d.ConnectivityStatus,
                    IsManaged = true,
                    IsDeviceSupported = (int)d.IsDeviceSupported,
                    HasValidCredentials = (int)d.HasValidCredentials,
                    UIDeviceStatusExtended = (int)d.UIDeviceStatusExtended,
                    IsLicensed = d.IsLicensed,
                    IsAuthorized = d.IsAuthorized,
                    IsNewDevice = d.IsNewDevice,
                    SerialNumber = d.SerialNumber,
                    DeviceName = d.Name,
                    IpAddress = d.IPAddress,
                    MacAddress = d.MacAddress,
                    HostName = d.HostName,
                    WasHdapDiscovered = d.WasHdapDiscovered,
                    LastPolicyName = d.LastAssessedPolicyName,
                    NumberRecommendations = d.NumberRecommendations,
                    NetworkFWIsSupported = (int)d.NetworkFWIsSupported,
                    LastAssessedDate = d.LastAssessed,
                    Model = d.Model,
                    HasCredentialsSet = d.HasCredentialsSet,
                    NetworkModelIsSupported = (int)d.NetworkModelIsSupported,
                    ModelIsSupported = (int)d.ModelIsSupported,
                    FWIsSupported = (int)d.FWIsSupported,
                    NetworkModel = d.NetworkModel,
                    DeviceFWVersion = d.DeviceFWVersion,
                    NetworkFWVersion = d.NetworkFWVersion,
                    NetworkAddress = d.IPAddress,
                    AdminCredentialWorks = (int)d.AdminCredentialWorks,
                    SnmpV1ReadWorks = (int)d.SnmpV1ReadWorks,
                    SnmpV1ReadWriteWorks = (int)d.SnmpV1ReadWriteWorks,
                    SnmpV3Works = (int)d.SnmpV3Works,
                    PjlCredentialWorks = (int)d.PjlCredentialWorks,
                    BootLoaderCredentialWorks = (int)d.BootLoaderCredentialWorks,
                    SslValidCert = (int)d.SslValidCert,
                    LastChangedWhen = Store.DeviceChanged.ContainsKey(d.ID) ? Store.DeviceChanged[d.ID] : d.CreationTime,
                    CreatedDate = d.CreationTime,
                    EnforceSslCertifcateValidation = d.EnforceSslCertifcateValidation,
                    DeviceHostName = d.DeviceHostName,
                    ConnectivityStatusText = d.ConnectivityStatus,
                    DeviceStatusText = d.UIAssessmentStatus
                }).ToList();
            }
        }

        /// <summary>
        /// The stored devices of the IDs, in their order; throws ExceptionNotFound for an unknown
        /// one before anything is changed (call under Store.Sync).
        /// </summary>
        internal static List<DeviceVO> Find(List<Guid> deviceIds)
        {
            if (deviceIds == null)
            {
                throw new ArgumentNullException("deviceIds");
            }

            var unknown = deviceIds.Where(id => !Store.Devices.ContainsKey(id)).ToList();
            if (unknown.Count > 0)
            {
                throw new ExceptionNotFound("No device with ID " + string.Join(", ", unknown));
            }

            return deviceIds.Distinct().Select(id => Store.Devices[id]).ToList();
        }

        /// <summary>
        /// Changes the listed devices and records when (all or none: unknown IDs throw first).
        /// </summary>
        internal static void Update(List<Guid> deviceIds, Action<DeviceVO> change)
        {
            lock (Store.Sync)
            {
                foreach (var device in Find(deviceIds))
                {
                    change(device);
                    Store.DeviceChanged[device.ID] = DateTime.Now;
                }
            }
        }

        private static DeviceDetails ToDetails(DeviceVO d, bool includeGroups)
        {
            return new DeviceDetails
            {
                Id = d.ID,
                Name = d.Name,
                HostName = d.HostName,
                DeviceHostName = d.DeviceHostName,
                IPAddress = d.IPAddress,
                MacAddress = d.MacAddress,
                Model = d.Model,
                NetworkModel = d.NetworkModel,
                SerialNumber = d.SerialNumber,
                DeviceFWVersion = d.DeviceFWVersion,
                NetworkFWVersion = d.NetworkFWVersion,
                IsLicensed = d.IsLicensed,
                IsAuthorized = d.IsAuthorized,
                IsNewDevice = d.IsNewDevice,
                WasHdapDiscovered = d.WasHdapDiscovered,
                HasCredentialsSet = d.HasCredentialsSet,
                EnforceSslCertifcateValidation = d.EnforceSslCertifcateValidation,
                CreatedDate = d.CreationTime,
                LastAssessed = d.LastAssessed,
                LastAssessedPolicyName = d.LastAssessedPolicyName,
                NumberRecommendations = d.NumberRecommendations,
                AssessmentStatus = d.UIAssessmentStatus,
                CredentialStatus = d.HasValidCredentials,
                DeviceStatus = d.UIDeviceStatus,
                DeviceStatusExtended = d.UIDeviceStatusExtended,
                DeviceSupportedStatus = d.IsDeviceSupported,
                Groups = includeGroups ? Store.GroupDevices.Where(g => g.Value.Contains(d.ID)).Select(g => GroupManager.View(g.Key)).OrderBy(g => g.Name).ToList() : null
            };
        }

        /// <summary>
        /// Orders IPv4 addresses by number, anything else after them by text.
        /// </summary>
        private static string SortKey(string address)
        {
            IPAddress ip;
            return address != null && IPAddress.TryParse(address, out ip) && ip.GetAddressBytes().Length == 4
                ? BitConverter.ToString(ip.GetAddressBytes()) : "~" + address;
        }
    }
}
