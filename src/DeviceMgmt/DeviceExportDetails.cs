/*
 * A flat data contract holding one device's exported state. It includes identity and network
 * details, support and licensing indicators, per-credential check values, dates and two typed
 * status values. Members carry no Order, so DataContractSerializer writes them in alphabetical
 * order rather than declaration order.
 */
using System;
using System.Runtime.Serialization;
using Common;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class DeviceExportDetails
    {
        /// <summary>
        /// Several indicators here are plain ints, not enums or bools. This class does no mapping
        /// or range check, so any int value passes through as given.
        /// </summary>
        [DataMember]
        public int MaxAssessmentStatus { get; set; }

        [DataMember]
        public int ConnectivityStatus { get; set; }

        [DataMember]
        public bool IsManaged { get; set; }

        /// <summary>
        /// Despite their Is/Has names, IsDeviceSupported and HasValidCredentials are int, so they
        /// serialize as numbers, not true/false.
        /// </summary>
        [DataMember]
        public int IsDeviceSupported { get; set; }

        [DataMember]
        public int HasValidCredentials { get; set; }

        [DataMember]
        public int UIDeviceStatusExtended { get; set; }

        [DataMember]
        public bool IsLicensed { get; set; }

        [DataMember]
        public bool IsAuthorized { get; set; }

        [DataMember]
        public bool IsNewDevice { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public bool WasHdapDiscovered { get; set; }

        [DataMember]
        public string LastPolicyName { get; set; }

        [DataMember]
        public int NumberRecommendations { get; set; }

        [DataMember]
        public int NetworkFWIsSupported { get; set; }

        /// <summary>
        /// DateTime is non-nullable, so an unset date serializes as DateTime.MinValue rather than
        /// being omitted; the same applies to LastChangedWhen and CreatedDate.
        /// </summary>
        [DataMember]
        public DateTime LastAssessedDate { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public bool HasCredentialsSet { get; set; }

        [DataMember]
        public Int32 NetworkModelIsSupported { get; set; }

        [DataMember]
        public Int32 ModelIsSupported { get; set; }

        [DataMember]
        public Int32 FWIsSupported { get; set; }

        [DataMember]
        public string NetworkModel { get; set; }

        [DataMember]
        public string DeviceFWVersion { get; set; }

        [DataMember]
        public string NetworkFWVersion { get; set; }

        [DataMember]
        public string NetworkAddress { get; set; }

        [DataMember]
        public bool NotLicensedForAssessmentError { get; set; }

        [DataMember]
        public bool CannotAccessEWS { get; set; }

        [DataMember]
        public Int32 AdminCredentialWorks { get; set; }

        [DataMember]
        public Int32 SnmpV1ReadWorks { get; set; }

        [DataMember]
        public Int32 SnmpV1ReadWriteWorks { get; set; }

        [DataMember]
        public Int32 SnmpV3Works { get; set; }

        [DataMember]
        public Int32 PjlCredentialWorks { get; set; }

        [DataMember]
        public Int32 BootLoaderCredentialWorks { get; set; }

        [DataMember]
        public Int32 DiskEncryptionCredentialWorks { get; set; }

        [DataMember]
        public Int32 SslValidCert { get; set; }

        [DataMember]
        public DateTime LastChangedWhen { get; set; }

        [DataMember]
        public DateTime CreatedDate { get; set; }

        [DataMember]
        public bool EnforceSslCertifcateValidation { get; set; }

        [DataMember]
        public string DeviceHostName { get; set; }

        /// <summary>
        /// This typed value sits alongside the int ConnectivityStatus, and nothing in this class
        /// keeps the two consistent. DeviceStatusText is likewise set independently of the numeric
        /// status fields.
        /// </summary>
        [DataMember]
        public ConnectivityStatus ConnectivityStatusText { get; set; }
                
        [DataMember]
        public UIAssessmentStatus DeviceStatusText { get; set; }
       

    }
}
