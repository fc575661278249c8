/*
 * Request body carrying a new name for a verify job; the name needs at least one character, and
 * Type is fixed to oPEN_VERIFY_JOB with no setter.
 */
namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using global::Common;

    [DataContract]
    public class VerifyJobUpdateDetails
    {
        [StringLength(1000000, MinimumLength = 1)]
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public TaskJob Type
        {
            get
            {
                return TaskJob.oPEN_VERIFY_JOB;
            }
        }
    }
}
