// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DeviceMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;
using Common;

namespace LocksmithBusinessLogic.DeviceMgmt
{
    public class AddressDetails
    {
        public string IPAddress { get; set; }
        public string HostName { get; set; }
        public Status Status { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// A row of the device list.
    /// </summary>
    public class DeviceDetails
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string HostName { get; set; }
        public string DeviceHostName { get; set; }
        public string IPAddress { get; set; }
        public string MacAddress { get; set; }
        public string Model { get; set; }
        public string NetworkModel { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceFWVersion { get; set; }
        public string NetworkFWVersion { get; set; }
        public bool IsLicensed { get; set; }
        public bool IsAuthorized { get; set; }
        public bool IsNewDevice { get; set; }
        public bool WasHdapDiscovered { get; set; }
        public bool HasCredentialsSet { get; set; }
        public bool EnforceSslCertifcateValidation { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime LastAssessed { get; set; }
        public string LastAssessedPolicyName { get; set; }
        public int NumberRecommendations { get; set; }
        public UIAssessmentStatus AssessmentStatus { get; set; }
        public LSCredentialStatus CredentialStatus { get; set; }
        public UIDeviceStatus DeviceStatus { get; set; }
        public UIDeviceStatusExtended DeviceStatusExtended { get; set; }
        public LSSupportedStatus DeviceSupportedStatus { get; set; }
        public List<LSGroupVO> Groups { get; set; }
    }

    /// <summary>
    /// A row of the device export. The web app serialises a list of these with XmlSerializer, so
    /// the element name stays DeviceExportDetails and the property order is the element order.
    /// </summary>
    public class DeviceExportDetails
    {
        public int MaxAssessmentStatus { get; set; }
        public int ConnectivityStatus { get; set; }
        public bool IsManaged { get; set; }
        public int IsDeviceSupported { get; set; }
        public int HasValidCredentials { get; set; }
        public int UIDeviceStatusExtended { get; set; }
        public bool IsLicensed { get; set; }
        public bool IsAuthorized { get; set; }
        public bool IsNewDevice { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceName { get; set; }
        public string IpAddress { get; set; }
        public string MacAddress { get; set; }
        public string HostName { get; set; }
        public bool WasHdapDiscovered { get; set; }
        public string LastPolicyName { get; set; }
        public int NumberRecommendations { get; set; }
        public int NetworkFWIsSupported { get; set; }
        public DateTime LastAssessedDate { get; set; }
        public string Model { get; set; }
        public bool HasCredentialsSet { get; set; }
        public int NetworkModelIsSupported { get; set; }
        public int ModelIsSupported { get; set; }
        public int FWIsSupported { get; set; }
        public string NetworkModel { get; set; }
        public string DeviceFWVersion { get; set; }
        public string NetworkFWVersion { get; set; }
        public string NetworkAddress { get; set; }
        public bool NotLicensedForAssessmentError { get; set; }
        public bool CannotAccessEWS { get; set; }
        public int AdminCredentialWorks { get; set; }
        public int SnmpV1ReadWorks { get; set; }
        public int SnmpV1ReadWriteWorks { get; set; }
        public int SnmpV3Works { get; set; }
        public int PjlCredentialWorks { get; set; }
        public int BootLoaderCredentialWorks { get; set; }
        public int DiskEncryptionCredentialWorks { get; set; }
        public int SslValidCert { get; set; }
        public DateTime LastChangedWhen { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool EnforceSslCertifcateValidation { get; set; }
        public string DeviceHostName { get; set; }
        public ConnectivityStatus ConnectivityStatusText { get; set; }
        public UIAssessmentStatus DeviceStatusText { get; set; }
    }
}
