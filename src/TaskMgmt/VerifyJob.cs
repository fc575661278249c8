namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using global::Common;

    /// <summary>
    /// Verify task base class
    /// </summary>
    [DataContract]
    public class VerifyJob
    {
        /// <summary>
        /// Gets the job Id 
        /// </summary>
        [DataMember]
        public Guid JobId { get; internal set; }
        
        /// <summary>
        /// Gets or sets the device id 
        /// </summary>
        [DataMember]
        public List<Guid> DeviceIDs { get; set; }

        /// <summary>
        /// Gets the group id of the verify job
        /// </summary>
        [DataMember]
        public Guid GroupId { get; internal set; }

        /// <summary>
        /// Gets or sets the name of the task job 
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.StringLength(1000000, MinimumLength = 1)]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string Name { get; set; }

        /// <summary>
        /// Gets the name of the group
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [System.ComponentModel.DataAnnotations.StringLength(256, MinimumLength = 1)]
        public string GroupName { get; set; }

        /// <summary>
        /// Gets the status of the job 
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public string Status { get; internal set; }

        /// <summary>
        /// Gets the status detail 
        /// </summary>
        [DataMember]
        public string ErrorMessage { get; internal set; }

        /// <summary>
        /// Gets the task jobtype 
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public TaskJob Type
        {
            // Fixed value, not deserialized from the request.
            get
            {
                // Matches the job kind used by VerifyJobsController.Get.
                return TaskJob.oPEN_VERIFY_JOB;
            }
        }

        /// <summary>
        /// Gets the date on which the job was last ran
        /// </summary>
        [DataMember]
        public DateTime LastRunDate { get; internal set; }

        /// <summary>
        /// Gets the date on which the job is scheduled to be run next
        /// </summary>
        [DataMember]
        public DateTime NextRunDate { get; internal set; }

        /// <summary>
        /// Gets the the repeat cycle.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        public RepeatCycle RepeatCycle { get; internal set; }

        /// <summary>
        /// Gets the start time of the verify job.
        /// </summary>
        public DateTime StartTime => System.DateTime.Now;

        /// <summary>
        /// Gets the type of the task job
        /// </summary>
        internal TaskType TaskType
        {
            // Internal, so it is not part of the data contract; every verify job is a scheduled
            // job.
            get
            {
                return TaskType.SCHEDULED_JOB;
            }
        }
    }
}
