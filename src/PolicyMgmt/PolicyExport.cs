/*
 * Carries a pass phrase that only this assembly's code can read.
 */
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    [DataContract]
    public class PolicyExport
    {
        [DataMember]
        public string PassPhrase { internal get; set; }
    }
}
