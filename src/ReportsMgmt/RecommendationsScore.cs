/*
 * Web-facing data contract for a recommendation score. It holds counts of recommendations that did
 * not pass, split by high, medium and low severity, plus the count that passed. It also holds
 * per-severity counts labelled PLs with passes.
 */
using Common;
using System.Runtime.Serialization;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.ReportMgmt;
using Microsoft.Practices.Unity.Utility;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [DataContract]
    public class RecommendationsScore
    {
        [DataMember]
        public int NumRecsHighSeverityNoPass { get; internal set; }

        [DataMember]
        public int NumRecsMediumSeverityNoPass { get; internal set; }

        [DataMember]
        public int NumRecsLowSeverityNoPass { get; internal set; }

        [DataMember]
        public int NumRecsPass { get; internal set; }

        [DataMember]
        public int NumPLsHighSeverityWithPass { get; internal set; }

        [DataMember]
        public int NumPLsMediumSeverityWithPass { get; internal set; }

        [DataMember]
        public int NumPLsLowSeverityWithPass { get; internal set; }
    }
}
