namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Runtime.Serialization;

    using global::Common;

    /// <summary>
    /// Web entity of Assessment task
    /// </summary>
    [DataContract]
    public class AssessmentJob
    {
        /// <summary>
        /// Gets the unique identifier for the task job 
        /// </summary>
        [DataMember]
        public Guid JobId { get; internal set; }

        /// <summary>
        /// Gets the job name 
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(80)]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string Name { get; set; }

        /// <summary>
        /// Gets the id of the group. 
        /// </summary>
        [DataMember]
        public Guid GroupId { get; set; }

        /// <summary>
        /// Gets the name of the group used for creating a hierarchy.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string GroupName { get; internal set; }

        /// <summary>
        /// Gets the unique identifier for a policy.
        /// </summary>
        [DataMember]
        public Guid PolicyId { get; set; }

        /// <summary>
        /// Gets the name of the policy.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string PolicyName { get; internal set; }

        /// <summary>
        /// Gets or sets the recurring cycle. 
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public RepeatCycle RepeatCycle { get; set; }

        /// <summary>
        /// Gets or sets the start time of the job.
        /// </summary>
        [DataMember]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets the current status of the job.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string Status { get; internal set; }

        /// <summary>
        /// Gets the furthur details about the job status.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string StatusDetail { get; internal set; }

        /// <summary>
        /// Gets the last run date of this job 
        /// </summary>
        [DataMember]
        public DateTime LastRunDate { get; internal set; }

        /// <summary>
        /// Gets the next run date of this job 
        /// </summary>
        [DataMember]
        public DateTime NextRunDate { get; internal set; }

        /// <summary>
        /// Gets the type of task.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public TaskJob Type
        {
            // Computed rather than stored, so a client cannot change the job type; every
            // conversion to ScheduledTaskVO takes it from here.
            get
            {
                // Fixed to the assessment kind, which is the job kind the controller passes to the
                // task manager when reading by id.
                return TaskJob.oPEN_ASSESSMENT_JOB;
            }
        }
    }
}
