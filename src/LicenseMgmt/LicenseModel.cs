using System.Runtime.Serialization;
using Common;
using System;

namespace IXVEVO.Selbelia.Web.LicenseMgmt
{
    /// <summary>
    /// License Details used over the wire
    /// </summary>
    [DataContract]
    public class LicenseDetails
    {
        /// <summary>
        /// Total number of licenses
        /// </summary>
        [DataMember]
        public int TotalLicenses { get; internal set; }

        /// <summary>
        /// Total number of licenses assigned
        /// </summary>
        [DataMember]
        public int LicensesAssigned { get; internal set; }

        /// <summary>
        /// Total number of licenses available
        /// </summary>
        [DataMember]
        public int LicensesAvailable { get; internal set; }

        /// <summary>
        /// Number of days until the license expires
        /// </summary>
        [DataMember]
        public int NumberDaysUntilLicenseExpire { get; internal set; }

        /// <summary>
        /// Status of the Draroro Software Manager and license server connection
        /// </summary>
        [DataMember]
        public LicenseServerConnectionStatus LicenseServerConnectionStatus { get; internal set; }

        /// <summary>
        /// Last time the Draroro Software Manager actually connected to the license server
        /// </summary>
        [DataMember]
        public DateTime LastTimeConnectedToLicenseServer { get; internal set; }

        /// <summary>
        /// Type of license like TRIAL/TERM
        /// </summary>
        [DataMember]
        public LicenseType LicenseType { get; internal set; }
    }

    /// <summary>
    /// License File Data Structure
    /// </summary>
    [DataContract]
    public class LicenseFileData
    {
        /// <summary>
        /// A string containing the license information and digital signature
        /// </summary>
        [DataMember]
        public String LicenseData { internal get; set; }
    }
}
