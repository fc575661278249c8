/*
 * Data contracts for the policy summary returned by list and create calls, and for a template
 * name. Only Name and PolicyType have public setters, and they are the only fields read when a
 * policy is created. The rest are filled from business objects.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using IXVEVO.Selbelia.Web.Common;
using TD = Common;


namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    [DataContract]
    public class Policy
    {
        [DataMember]
        public Guid Id { get; internal set; }

        [DataMember]
        public TD.PolicyState PolicyState { get; internal set; }

        /// <summary>
        /// The name must be 1 to 80 characters long and contain no angle brackets, braces, quotes
        /// or slashes.
        /// </summary>
        [StringLength(80, MinimumLength = 1)]
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string Name { get; set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string PolicyType { get; set; }

        [DataMember]
        [StringLength(80, MinimumLength = 1)]
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string Version { get; internal set; }

        [DataMember]
        public DateTime LastUpdated { get; internal set; }

        [DataMember]
        [StringLength(256, MinimumLength = 1)]
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string LockedBy { get; internal set; }

        [DataMember]
        public DateTime? LockedDateTime { get; internal set; }

        /// <summary>
        /// Null when the stored last-used time formats the same as DateTime.MaxValue, as mapped by
        /// ToWebPolicy.
        /// </summary>
        [DataMember]
        public DateTime? LastUsed { get; internal set; }
    }

    [DataContract]
    public class Template
    {
        [DataMember]
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string Name { get; internal set; }
    }

}
