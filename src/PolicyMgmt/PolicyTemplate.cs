/*
 * Names a policy template and its set id, within validated limits.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    [DataContract]
    public class PolicyTemplate
    {
        /// <summary>
        /// The name must be 1 to 80 characters and contain none of &lt; &gt; { } " ' \ /.
        /// </summary>
        [StringLength(80, MinimumLength = 1)]
        [RegularExpression(@"^(?!(.*[<>{}""'\\/])).*$")]
        [DataMember]
        public string Name { get; set; }

        [StringLength(20, MinimumLength = 1)]
        [DataMember]
        public string SetId { get; set; }
    }
}
