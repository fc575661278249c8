/*
 * Carries a device summary report over the Web API: its report type, when it was produced and the
 * devices it lists, all set within this assembly through internal setters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BusinessObjects;
using Device = BusinessObjects.LocksmithServiceData.Device;
using ReportType = Common.ReportType;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [DataContract]
    public class DeviceSummaryReportsResult
    {
        [DataMember]
        public ReportType ReportType { get; internal set; }

        [DataMember]
        public DateTime ReportDateTime { get; internal set; }

        [DataMember]
        public List<Device> Devices { get; internal set; }
    }
}
