/*
 * Maps business-layer device objects onto the web API's data contracts and builds the XML device
 * export. ToWebDeviceList and ToWebDeviceDetails copy fields one by one into Device or
 * DeviceDetails, and each call adds a fresh tag dictionary from GetDeviceTags.
 * ToWebDeviceExportDetails copies export rows into web objects. ToWebDevicesExportData instead
 * serializes the business-layer rows straight to XML through GetXMLFromObject, then renames their
 * elements. The class keeps no state, and each method works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using BusinessObjects;

using Common;

using LocksmithBusinessLogic.DeviceMgmt;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using IXVEVO.Selbelia.Web.GroupMgmt;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    public static class DeviceExtensions
    {
        /// <summary>
        /// Create a query filter device Value Object given the Id of the group that we want devices for.
        /// </summary>
        /// <param name="groupId">group id used with the API</param>
        /// <returns>query filter device value object</returns>
        public static QueryFilterDeviceVO CreateFilterVO(Guid groupId)
        {
            // Only GroupID is set; every other filter member keeps whatever QueryFilterDeviceVO's
            // constructor gives it.
            var filterVO = new QueryFilterDeviceVO();
            filterVO.GroupID = groupId;
            return filterVO;
        }

        /// <summary>
        /// Converts a list of BL DeviceDetail to the list of API Device
        /// </summary>
        /// <param name="deviceList">List of BL device detail</param>
        /// <returns>List of API device</returns>
        public static List<Device> ToWebDeviceList(List<LocksmithBusinessLogic.DeviceMgmt.DeviceDetails> deviceList)
        {
            // A null deviceList is not checked here, so the foreach throws before the try block is
            // reached; an empty list returns an empty result.
            List<Device> devices = new List<Device>();

            foreach (LocksmithBusinessLogic.DeviceMgmt.DeviceDetails deviceBL in deviceList)
            {
                // The try covers one device at a time. A device whose mapping throws is logged and
                // left out, so the result can be shorter than deviceList and the error never
                // reaches the caller.
                try
                {
                    // Several names differ between layers: DiscoveryDate comes from CreatedDate,
                    // LastAssessedDate from LastAssessed, HasCredentials from HasCredentialsSet,
                    // NumberOfRecommendations from NumberRecommendations, and
                    // IsInstantOnAutoDiscovered from WasHdapDiscovered.
                    var deviceAPI = new Device
                    {
                        Id = deviceBL.Id,
                        HostName = deviceBL.HostName,
                        DeviceHostName = deviceBL.DeviceHostName,
                        IPAddress = deviceBL.IPAddress,
                        IsLicensed = deviceBL.IsLicensed,
                        LastAssessedDate = deviceBL.LastAssessed,
                        LastAssessedPolicyName = deviceBL.LastAssessedPolicyName,
                        MacAddress = deviceBL.MacAddress,
                        Model = deviceBL.Model,
                        NetworkFirmwareVersion = deviceBL.NetworkFWVersion,
                        NetworkModel = deviceBL.NetworkModel,
                        SerialNumber = deviceBL.SerialNumber,
                        AssessmentStatus = deviceBL.AssessmentStatus,
                        CredentialStatus = deviceBL.CredentialStatus,
                        DeviceStatusExtended = deviceBL.DeviceStatusExtended,
                        DeviceSupportedStatus = deviceBL.DeviceSupportedStatus,
                        DeviceStatus = deviceBL.DeviceStatus,
                        Name = deviceBL.Name,
                        DiscoveryDate = deviceBL.CreatedDate,
                        DeviceFirmwareVersion = deviceBL.DeviceFWVersion,
                        HasCredentials = deviceBL.HasCredentialsSet,
                        NumberOfRecommendations = deviceBL.NumberRecommendations,
                        IsInstantOnAutoDiscovered = deviceBL.WasHdapDiscovered,
                        IsAuthorized = deviceBL.IsAuthorized,
                        Tags = GetDeviceTags(deviceBL.IsNewDevice),
                        EnforceSslCertifcateValidation = deviceBL.EnforceSslCertifcateValidation
                    };
                    // When the business object has no group list, Groups stays null rather than
                    // empty, so clients must allow for a missing value.
                    if (deviceBL.Groups != null)
                    {
                        // Each group goes through ToWebGroup. An exception in any one of them
                        // lands in the catch below and drops the whole device, not only that
                        // group.
                        deviceAPI.Groups = deviceBL.Groups.Select(group => group.ToWebGroup()).ToList();
                    }

                    devices.Add(deviceAPI);
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, and the loop carries on with the next
                    // device.
                    global::Common.LocksmithLog.WebLogger.Error("DeviceListController.RetrieveDeviceList - " + ex.Message);
                }
            }

            return devices;
        }

        /// <summary>
        /// Converts business layer DeviceVO to webservice API DeviceDetails 
        /// </summary>
        /// <param name="device">business layer Device VO</param>
        /// <returns>webservice API DeviceDetails</returns>
        public static DeviceDetails ToWebDeviceDetails(this DeviceVO device)
        {
            // Unlike ToWebDeviceList there is no try/catch, so any exception goes to the caller; a
            // null ServerRefVO, for instance, throws when AssessmentServerName is read.
            // CredentialStatus comes from HasValidCredentials and DeviceSupportedStatus from
            // IsDeviceSupported. Credentials is built as six protocol objects (EWS, SNMPv1 read,
            // SNMPv1 read/write, SNMPv3, boot loader, PJL), each carrying only a Status copied
            // from the matching "works" flag.
            DeviceDetails apiDevice = new DeviceDetails
            {
                Id = device.ID,
                IPAddress = device.IPAddress,
                Name = device.Name,
                HostName = device.HostName,
                DeviceHostName = device.DeviceHostName,
                MacAddress = device.MacAddress,
                Model = device.Model,
                NetworkModel = device.NetworkModel,
                DeviceStatusExtended = device.UIDeviceStatusExtended,
                DeviceStatus = device.UIDeviceStatus,
                SerialNumber = device.SerialNumber,
                DeviceFirmwareVersion = device.DeviceFWVersion,
                NetworkFirmwareVersion = device.NetworkFWVersion,
                DiscoveryDate = device.CreationTime,
                IsInstantOnAutoDiscovered = device.WasHdapDiscovered,
                IsAuthorized = device.IsAuthorized,
                Tags = GetDeviceTags(device.IsNewDevice),
                IsLicensed = device.IsLicensed,
                HasCredentials = device.HasCredentialsSet,
                CredentialStatus = device.HasValidCredentials,
                AssessmentStatus = device.UIAssessmentStatus,
                LastAssessedPolicyName = device.LastAssessedPolicyName,
                LastAssessedDate = device.LastAssessed,
                NumberOfRecommendations = device.NumberRecommendations,
                DeviceSupportedStatus = device.IsDeviceSupported,
                ConnectivityStatus = device.ConnectivityStatus,
                ModelSupportedStatus = device.ModelIsSupported,
                NetworkModelSupportedStatus = device.NetworkModelIsSupported,
                FirmwareSupportedStatus = device.FWIsSupported,
                NetworkFirmwareSupportedStatus = device.NetworkFWIsSupported,
                AssessmentServerName = device.ServerRefVO.ServerName,
                SslCertificateStatus = device.SslValidCert,
                EnforceSslCertifcateValidation = device.EnforceSslCertifcateValidation,
                Credentials = new Credential
                {
                    Ewscredential = new EwsDeviceCredential
                    {
                        Status = device.AdminCredentialWorks
                    },
                    SnmpV1ReadCommunityDevicecredential = new SnmpV1ReadCommunityDeviceCredential
                    {
                        Status = device.SnmpV1ReadWorks
                    },
                    SnmpV1ReadWriteCommunityDeviceCredential = new SnmpV1ReadWriteCommunityDeviceCredential
                    {
                        Status = device.SnmpV1ReadWriteWorks
                    },
                    SnmpV3Devicecredential = new SnmpV3DeviceCredential
                    {
                        Status = device.SnmpV3Works
                    },
                    BootLoadercredential = new BootLoaderCredential
                    {
                        Status = device.BootLoaderCredentialWorks
                    },
                    Pjlcredential = new PJLCredential
                    {
                        Status = device.PjlCredentialWorks
                    }
                }
            };

            // Groups is never assigned on this path, so the single-device Get in DevicesController
            // returns details with a null Groups list.
            return apiDevice;
        }

        /// <summary>
        /// Converts business layer AssignLicenseResultsVO to API AssignLicenseResults
        /// </summary>
        /// <param name="assignLicenseResultsVO">BL AssignLicenseResultsVO</param>
        /// <returns>API AssignLicenseResults</returns>
        public static AssignLicenseResults ToWebAssignLicenseResults(this AssignLicenseResultsVO assignLicenseResultsVO)
        {
            // Copies only the two counts. A null argument is not checked, so it throws
            // NullReferenceException when a count is read.
            return new AssignLicenseResults
            {
                LicensesAssigned = assignLicenseResultsVO.NumLicensesAssigned,
                LicensesAvailable = assignLicenseResultsVO.NumLicensesAvailable
            };
        }

        /// <summary>
        /// Method to convert BL DeviceExportDetails to Web API List DeviceExportDetails
        /// </summary>
        /// <param name="deviceExportDetailsBL">DeviceExportDetails BL</param>
        /// <returns>List DeviceExportDetails - WEB API</returns>
        public static List<DeviceExportDetails> ToWebDeviceExportDetails(List<LocksmithBusinessLogic.DeviceMgmt.DeviceExportDetails> deviceExportDetailsBL)
        {
            // A null input returns null rather than an empty list, unlike ToWebDeviceList, so
            // callers must handle both null and empty.
            List<DeviceExportDetails> deviceReport = null;
            if (deviceExportDetailsBL != null)
            {
                deviceReport = new List<DeviceExportDetails>();
                // Declared outside the loop but given a new object on each pass, so each row added
                // to deviceReport is a separate instance.
                DeviceExportDetails deviceExport;
                foreach (LocksmithBusinessLogic.DeviceMgmt.DeviceExportDetails device in deviceExportDetailsBL)
                {
                    try
                    {
                        // A one-to-one copy that keeps the business-layer member names, including
                        // the ready-made ConnectivityStatusText and DeviceStatusText strings.
                        deviceExport = new DeviceExportDetails
                        {
                            AdminCredentialWorks = device.AdminCredentialWorks,
                            BootLoaderCredentialWorks = device.BootLoaderCredentialWorks,
                            CannotAccessEWS = device.CannotAccessEWS,
                            ConnectivityStatus = device.ConnectivityStatus,
                            CreatedDate = device.CreatedDate,
                            DeviceFWVersion = device.DeviceFWVersion,
                            DeviceHostName = device.DeviceHostName,
                            DeviceName = device.DeviceName,
                            DiskEncryptionCredentialWorks = device.DiskEncryptionCredentialWorks,
                            EnforceSslCertifcateValidation = device.EnforceSslCertifcateValidation,
                            FWIsSupported = device.FWIsSupported,
                            HasCredentialsSet = device.HasCredentialsSet,
                            HasValidCredentials = device.HasValidCredentials,
                            HostName = device.HostName,
                            IpAddress = device.IpAddress,
                            IsAuthorized = device.IsAuthorized,
                            IsNewDevice = device.IsNewDevice,
                            IsDeviceSupported = device.IsDeviceSupported,
                            IsLicensed = device.IsLicensed,
                            IsManaged = device.IsManaged,
                            LastAssessedDate = device.LastAssessedDate,
                            LastChangedWhen = device.LastChangedWhen,
                            LastPolicyName = device.LastPolicyName,
                            MacAddress = device.MacAddress,
                            MaxAssessmentStatus = device.MaxAssessmentStatus,
                            Model = device.Model,
                            ModelIsSupported = device.ModelIsSupported,
                            NetworkAddress = device.NetworkAddress,
                            NetworkFWIsSupported = device.NetworkFWIsSupported,
                            NetworkFWVersion = device.NetworkFWVersion,
                            NetworkModel = device.NetworkModel,
                            NetworkModelIsSupported = device.NetworkModelIsSupported,
                            NotLicensedForAssessmentError = device.NotLicensedForAssessmentError,
                            NumberRecommendations = device.NumberRecommendations,
                            PjlCredentialWorks = device.PjlCredentialWorks,
                            SerialNumber = device.SerialNumber,
                            SnmpV1ReadWorks = device.SnmpV1ReadWorks,
                            SnmpV1ReadWriteWorks = device.SnmpV1ReadWriteWorks,
                            SnmpV3Works = device.SnmpV3Works,
                            SslValidCert = device.SslValidCert,
                            UIDeviceStatusExtended = device.UIDeviceStatusExtended,
                            WasHdapDiscovered = device.WasHdapDiscovered,
                            ConnectivityStatusText = device.ConnectivityStatusText,
                            DeviceStatusText = device.DeviceStatusText
                        };
                        deviceReport.Add(deviceExport);
                    }
                    catch (Exception e)
                    {
                        // A row that fails is logged and skipped, so the returned list can hold
                        // fewer rows than were passed in.
                        global::Common.LocksmithLog.WebLogger.Error("DeviceListController.ToWebDeviceExportDetails - " + e.Message);
                    }
                }
            }

            return deviceReport;
        }

        /// <summary>
        /// Converts BL API DeviceExportDetails to Web API DeviceExportDetails
        /// </summary>
        /// <param name="deviceExportDetailsBL">BL DeviceExportDetails</param>
        /// <returns>DeviceExportDetails - WEB API</returns>
        public static DevicesExportData ToWebDevicesExportData(List<LocksmithBusinessLogic.DeviceMgmt.DeviceExportDetails> deviceExportDetailsBL)
        {
            // Always returns a non-null DevicesExportData; for a null input, XMLData is simply
            // never assigned.
            DevicesExportData devicesExportData = new DevicesExportData();
            if (deviceExportDetailsBL != null)
            {
                // The business-layer list is serialized directly, not the output of
                // ToWebDeviceExportDetails, so element names come from that type. Serialization
                // errors are not caught here and reach the controller.
                devicesExportData.XMLData = GetXMLFromObject(deviceExportDetailsBL);
            }

            return devicesExportData;
        }            

        /// <summary>
        /// Gets the XMl data in string format for the object.
        /// </summary>
        /// <param name="o">Object</param>
        /// <returns>XML Data in string format</returns>
        private static string GetXMLFromObject(object o)
        {
            // Stays empty, and is returned as empty, when the serializer writes nothing.
            string xmlData = string.Empty;
            // The StringWriter buffers the whole document in memory. Its ToString still returns
            // that text after Close, which the code below relies on.
            StringWriter sw = new StringWriter();
            XmlTextWriter tw = null;
            try
            {
                // Serialization errors are passed on to the caller.
                XmlSerializer serializer = new XmlSerializer(o.GetType());
                tw = new XmlTextWriter(sw);
                serializer.Serialize(tw, o);                
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace; the finally block still runs first.
                throw;
            }
            finally
            {
                sw.Close();
                if (tw != null)
                {
                    tw.Close();
                }
            }

            string strXML = sw.ToString();
            if (!string.IsNullOrEmpty(strXML))
            {
                XmlDocument docxml = new XmlDocument();
                // Re-parsing lets the serializer's own declaration and root element be dropped.
                docxml.LoadXml(sw.ToString());
                // For a List<T>, XmlSerializer's root element is the array wrapper, so InnerXml of
                // the root is the sequence of per-row elements.
                XmlNode xml = docxml.DocumentElement;
                // The serializer's root is swapped for a fixed HP_IPSC_Devices root and a fixed
                // UTF-8 declaration. Replace is a plain text substitution over the whole inner
                // XML: <DeviceExportDetails><Model>X</Model></DeviceExportDetails> becomes
                // <Device><Model>X</Model></Device>, and that text anywhere inside a value changes
                // too. An empty list gives a declaration followed by an empty HP_IPSC_Devices
                // element.
                xmlData = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><HP_IPSC_Devices>" + xml.InnerXml.Replace("DeviceExportDetails", "Device") + "</HP_IPSC_Devices>";
            }

            return xmlData;
        }

        /// <summary>
        /// Gets the device specific tags.
        /// </summary>
        /// <param name="isNewDevice">if this is a device this is been imported in</param>
        /// <returns>IDictionary of key-value pair of nearly generated properties</returns>
        private static IDictionary<string, string> GetDeviceTags(bool isNewDevice)
        {
            // Creates a new dictionary on each call, so devices never share or change one
            // another's tags. It always holds a single entry: "DeviceState" set to "New" when
            // isNewDevice is true, otherwise "Old".
            IDictionary<string, string> tagsDictionary = new Dictionary<string, string>();
            tagsDictionary.Add("DeviceState", isNewDevice ? "New" : "Old");
            return tagsDictionary;
        }
    }
}
