/*
 * Detailed device contract that adds per-component support statuses, connectivity, assessment
 * server and per-protocol credential statuses to Device. DevicesExtensions.ToWebDeviceDetails
 * fills it from a DeviceVO.
 */
using System.Runtime.Serialization;
using Common;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using IXVEVO.Selbelia.Web.GroupMgmt;
using LocksmithBusinessLogic.DeviceMgmt;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class DeviceDetails : Device
    {
        [DataMember(Order = 7)]
        public LSSupportedStatus ModelSupportedStatus { get; internal set; }
        [DataMember(Order = 9)]
        public LSSupportedStatus NetworkModelSupportedStatus { get; internal set; }
        [DataMember(Order = 12)]
        public LSSupportedStatus FirmwareSupportedStatus { get; internal set; }
        [DataMember(Order = 14)]
        public LSSupportedStatus NetworkFirmwareSupportedStatus { get; internal set; }
        /// <summary>
        /// Holds one credential object per protocol; ToWebDeviceDetails sets only each object's
        /// Status from the matching "works" flag and copies no secrets.
        /// </summary>
        [DataMember(Order = 24)]
        public Credential Credentials { get; internal set; }
        
        [DataMember(Order = 29)]
        public ConnectivityStatus ConnectivityStatus { get; internal set; }
        /// <summary>
        /// Read from the DeviceVO's ServerRefVO, so building this requires that reference to be
        /// non-null.
        /// </summary>
        [DataMember(Order = 30)]
        public string AssessmentServerName { get; internal set; }
        [DataMember(Order = 31)]
        public LSCredentialStatus SslCertificateStatus { get; internal set; }
    }    
}
