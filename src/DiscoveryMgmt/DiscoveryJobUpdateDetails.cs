/*
 * Update request for a discovery job, carrying a required name of up to 80 characters and a fixed
 * job type.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Common;

namespace IXVEVO.Selbelia.Web.DiscoveryMgmt
{
    [DataContract]
    public class DiscoveryJobUpdateDetails
    {
        [DataMember]
        [StringLength(80)]
        [Required]
        public string Name { get; set; }

        [DataMember]
        public TaskJob Type
        {
            // Get-only and always Discovery, so no client value can change the job type.
            get { return TaskJob.Discovery; }
        }
    }
}
