/*
 * Request model holding only a group id, with an internal getter and a public setter.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [DataContract]
    public class ExecutiveSummaryReportDetails
    {
        [DataMember]
        public Guid groupId { internal get; set; }
    }
}
