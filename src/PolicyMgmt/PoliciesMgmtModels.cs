/*
 * Data contracts for a policy's full details and for its lock status, as they pass through the web
 * API. The details carry the configuration items as a JSON string. Properties with internal
 * setters are filled by the conversion helpers, and those with public setters take client input.
 */
using System;
using IXVEVO.Selbelia.Web.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Common;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    [DataContract]
    public class PolicyDetails
    {
        [DataMember]
        public Guid Id { get; internal set; }

        /// <summary>
        /// The pattern accepts any text that contains no angle bracket, curly brace, double or
        /// single quote, backslash or forward slash.
        /// </summary>
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        [Required]
        public string Name { get; set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string PolicyType { get; internal set; }

        /// <summary>
        /// Nullable so that Required can catch a missing state; converting to business details
        /// reads Value.
        /// </summary>
        [DataMember]
        [Required]
        [EnumDataType(typeof(PolicyState))]
        public PolicyState? PolicyState { get; set; }

        [DataMember]
        public DateTime LastUpdated { get; internal set; }

        [DataMember]
        public DateTime LastUsed { get; internal set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string LockedBy { get; internal set; }

        [DataMember]
        public DateTime? LockedDateTime { get; internal set; }
        
        [DataMember]
        [Required]
        public string PolicyConfigItems { get; set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string LatestVersion { get; internal set; }


    }

    [DataContract]
    public class PolicyLockStatus
    {
        public PolicyLockStatus() { }

        [DataMember]
        public bool Locked { get; set; } = false;

        [DataMember]
        public string LockedBy { get; internal set; }

        [DataMember]
        public DateTime? LockedDateTime { get; internal set; }
    }
}
