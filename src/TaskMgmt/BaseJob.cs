/*
 * Abstract data contract for scheduled scan jobs, holding the task identity, target group and
 * policy, schedule, email flag and last run state. KnownType lets the serializer accept and emit
 * AssessmentJob where a BaseJob is declared. All data members have public setters.
 */
namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using global::Common;

    [KnownType(typeof(AssessmentJob))]
    [DataContract]
    public abstract class BaseJob
    {
        [DataMember]
        public Guid TaskID { get; set; }

        /// <summary>
        /// Task names are capped at 80 characters, the same cap as
        /// AssessmentAndRemediationJob.Name.
        /// </summary>
        [StringLength(80)]
        [DataMember]
        public string TaskName { get; set; }

        [DataMember]
        public Guid GroupID { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public Guid PolicyID { get; set; }

        [DataMember]
        public string PolicyName { get; set; }
        
        [DataMember]
        public RepeatCycle RepeatCycle { get; set; }
        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public bool SendEmail { get; set; }

        [DataMember]
        public DateTime LastRunDate { get; set; }

        [DataMember]
        public DateTime NextRunDate { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public string Status { get; set; }

        /// <summary>
        /// Not a data member, so it never appears in serialized output; it is fixed to FullScan for
        /// every subclass and readable only inside this assembly.
        /// </summary>
        internal TaskType TaskType
        {
            get
            {
                return TaskType.FullScan;
            }
        }
    }
}
