using System.Runtime.Serialization;
using Common;
using System.ComponentModel.DataAnnotations;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    [DataContract]
    public class PolicyImport
    {
        // Seems to work only when the attribute is on the property. Yet to figure out
        // how this can be extended to class members
        [RegularExpression(@"^(?!(.*[<>{}""'\\/])).*$")]
        [DataMember]
        public string PolicyName { internal get; set; }

        [DataMember]
        public string PassPhrase { internal get; set; }

        [DataMember]
        public string PolicyData { internal get; set; }
    }

    [DataContract]
    public class PolicyImportResult
    {
        [DataMember]
        public Status Status { get; set; }

        /// <summary>
        /// Reason travels alongside Status so the client can see why an import did not succeed.
        /// </summary>
        [DataMember]
        public PolicyImportFailureReason Reason { get; set; }
    }
}
