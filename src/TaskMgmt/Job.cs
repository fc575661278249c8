/*
 * The summary row returned by the job list, where Order on each DataMember fixes the field order
 * in serialized output. Only Name has a public setter, and JobsController.Put reads only Name; the
 * other values are set inside this assembly.
 */
namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using global::Common;

    [DataContract]
    public class Job
    {
        [DataMember(Order = 1)]
        public Guid Id { get; internal set; }

        /// <summary>
        /// Name needs at least one character and none of &lt; &gt; { } " ' \ or /; the 1000000
        /// upper bound only stops extreme input.
        /// </summary>
        [StringLength(1000000, MinimumLength = 1)]
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember(Order = 2)]
        public string Name { get; set; }

        /// <summary>
        /// Type is set from the stored task, so a client cannot change which kind of job a row
        /// describes.
        /// </summary>
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember(Order = 3)]
        public TaskJob Type { get; internal set; }
        
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember(Order = 4)]
        public string GroupName { get; internal set; }
        
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember(Order = 5)]
        public string PolicyName { get;  internal set; }
        
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember(Order = 6)]
        public string Status { get; internal set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember(Order = 7)]
        public string StatusDetail { get; internal set; }

        [DataMember(Order = 8)]
        public DateTime LastRunDate { get; internal set; }
        
        [DataMember(Order = 9)]
        public DateTime NextRunDate { get; internal set; }
        
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember(Order = 10)]
        public RepeatCycle RepeatCycle { get; internal set; }

        [DataMember(Order = 11)]
        public bool SendEmail { get; internal set;  }
    }
}
