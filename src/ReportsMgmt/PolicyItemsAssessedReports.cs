/*
 * Defines the serializable request and response shapes for the policy-items-assessed report. The
 * request is a filter naming the group to report on. The response gives, for each policy item, its
 * name, feature category and a list of counts broken down by severity.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web.Http;
using System.Web.Http.Description;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.ReportMgmt;
using Microsoft.Practices.Unity.Utility;
using RecommendationState = Common.RecommendationState;
using ReportType = Common.ReportType;
using SeverityType = Common.SeverityType;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [DataContract]
    public class PolicyItems
    {
        [DataMember]
        public string Name { get; internal set; }

        [DataMember]
        public string FeatureCategory { get; internal set; }

        [DataMember]
        public List<SeverityDetails> SeverityDetails { get; internal set; }
    }

    [DataContract]
    public class SeverityDetails
    {
        [DataMember]
        public SeverityType Severity { get; internal set; }

        [DataMember]
        public int Count { get; internal set; }
    }

    [DataContract]
    public class PolicyItemsAssessedFilter
    {
        /// <summary>
        /// The property name is lowercase, so that is the key clients send. When the request omits
        /// it, the value stays Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid groupId { get; set; }
    }
}
