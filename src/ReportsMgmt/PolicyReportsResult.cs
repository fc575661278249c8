/*
 * Defines the nested result of the policy report. Each device is extended with the policies
 * assessed on it; each policy holds its assessed items, each item the reasons behind its result,
 * and each reason a list of key-value maps. The explicit DataMember orders run as one rising
 * sequence across all these classes. A new member should take a number past the current highest so
 * the serialized order of existing members stays the same.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.Http;
using System.Web.Http.Description;
using IXVEVO.Selbelia.Web.Authentication;
using RecommendationState = Common.RecommendationState;
using ReportType = Common.ReportType;
using SeverityType = Common.SeverityType;
using ReasonId = Common.ReasonId;
using Device = BusinessObjects.LocksmithServiceData.Device;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [DataContract]
    public class PolicyReportResult : Device
    {
        /// <summary>
        /// Order only fixes position among this type's own members. With DataContractSerializer,
        /// the inherited Device members are written before it.
        /// </summary>
        [DataMember(Order = 22)]
        public List<PolicyAssessed> PolicyAssessed { get; internal set; }

    }

    [DataContract]
    public class PolicyAssessed
    {
        [DataMember(Order = 23)]
        public string PolicyName { get; internal set; }

        [DataMember(Order = 24)]
        public List<PolicyItemsAssessed> PolicyItemAssessed { get; internal set; }
    }

    [DataContract]
    public class PolicyItemsAssessed
    {
        [DataMember(Order = 25)]
        public string PolicyItem { get; internal set; }

        [DataMember(Order = 26)]
        public DateTime DateExecuted { get; internal set; }

        [DataMember(Order = 27)]
        public bool CanRemediate { get; internal set; }

        [DataMember(Order = 28)]
        public string Category { get; internal set; }

        [DataMember(Order = 29)]
        public RecommendationState RecommendationState { get; internal set; }

        [DataMember(Order = 30)]
        public string SeverityType { get; internal set; }

        [DataMember(Order = 31)]
        public List<ReasonDetails> Reason { get; internal set; }


    }

    [DataContract]
    public class ReasonDetails
    {
        [DataMember(Order = 32)]
        public string PolicyItem { get; internal set; }

        [DataMember(Order = 33)]
        public ReasonId Reason { get; internal set; }

        [DataMember(Order = 34)]
        public List<ItemValues> Values { get; internal set; }

        [DataMember(Order = 35)]
        public bool CanRemediate { get; internal set; }

        [DataMember(Order = 36)]
        public DateTime DateExecuted { get; internal set; }

    }

    [DataContract]
    public class ItemValues
    {
        /// <summary>
        /// Each ItemValues wraps one dictionary, so a reason's values form a list of maps from name
        /// to value.
        /// </summary>
        [DataMember(Order = 37)]
        public Dictionary<string,string> ReasonValue { get; internal set; }
    }
    
}
