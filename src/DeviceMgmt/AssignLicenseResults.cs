/*
 * Reports the counts of licenses assigned and still available; only this assembly can set them.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class AssignLicenseResults
    {
        [DataMember]
        public Int32 LicensesAssigned { get; internal set; }
   
        [DataMember]
        public Int32 LicensesAvailable { get; internal set; }
    }
}
