// Stand-in for the product's BusinessObjects library, written from its callers in src/.
using System;
using System.Collections.Generic;

namespace BusinessObjects
{
    /// <summary>One device with its identity, states and per-protocol credential results.</summary>
    public class DeviceVO
    {
        public Guid ID { get; set; }
        public string IPAddress { get; set; }
        public string Name { get; set; }
        public string HostName { get; set; }
        public string DeviceHostName { get; set; }
        public string MacAddress { get; set; }
        public string Model { get; set; }
        public string NetworkModel { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceFWVersion { get; set; }
        public string NetworkFWVersion { get; set; }
        public Common.UIDeviceStatus UIDeviceStatus { get; set; }
        public Common.UIDeviceStatusExtended UIDeviceStatusExtended { get; set; }
        public Common.UIAssessmentStatus UIAssessmentStatus { get; set; }
        public Common.ConnectivityStatus ConnectivityStatus { get; set; }
        public DateTime CreationTime { get; set; }
        public bool WasHdapDiscovered { get; set; }
        public bool IsAuthorized { get; set; }
        public bool IsNewDevice { get; set; }
        public bool IsLicensed { get; set; }
        public bool HasCredentialsSet { get; set; }
        public Common.LSCredentialStatus HasValidCredentials { get; set; }
        public string LastAssessedPolicyName { get; set; }
        public DateTime LastAssessed { get; set; }
        public int NumberRecommendations { get; set; }
        public Common.LSSupportedStatus IsDeviceSupported { get; set; }
        public Common.LSSupportedStatus ModelIsSupported { get; set; }
        public Common.LSSupportedStatus NetworkModelIsSupported { get; set; }
        public Common.LSSupportedStatus FWIsSupported { get; set; }
        public Common.LSSupportedStatus NetworkFWIsSupported { get; set; }
        public ServerRefVO ServerRefVO { get; set; } = new ServerRefVO();
        public Common.LSCredentialStatus SslValidCert { get; set; }
        public bool EnforceSslCertifcateValidation { get; set; }
        public Common.LSCredentialStatus AdminCredentialWorks { get; set; }
        public Common.LSCredentialStatus SnmpV1ReadWorks { get; set; }
        public Common.LSCredentialStatus SnmpV1ReadWriteWorks { get; set; }
        public Common.LSCredentialStatus SnmpV3Works { get; set; }
        public Common.LSCredentialStatus BootLoaderCredentialWorks { get; set; }
        public Common.LSCredentialStatus PjlCredentialWorks { get; set; }
    }

    /// <summary>The assessment server a device belongs to.</summary>
    public class ServerRefVO
    {
        public string ServerName { get; set; }
    }

    public class AssignLicenseResultsVO
    {
        public int NumLicensesAssigned { get; set; }
        public int NumLicensesAvailable { get; set; }
    }

    /// <summary>Selects devices: by group, or by explicit device ids; with the policy to apply.</summary>
    public class QueryFilterDeviceVO
    {
        public Guid GroupID { get; set; }
        public string GroupName { get; set; }
        public PolicyReferenceVO PolicyRefVO { get; set; }
        public Dictionary<Guid, DBNodeIdenityVO> DeviceIDs { get; set; } = new Dictionary<Guid, DBNodeIdenityVO>();
    }

    /// <summary>Identity of a device node (spelling as in src).</summary>
    public class DBNodeIdenityVO
    {
        public DBNodeIdenityVO()
        {
        }

        public DBNodeIdenityVO(Guid id)
        {
            this.ID = id;
        }

        public Guid ID { get; set; }
    }
}
