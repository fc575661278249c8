/*
 * Data contract describing one token: its string, its type, and whether it is used for access or
 * refresh. All three members are marked required for model validation.
 */
using Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.Authentication
{
    [DataContract]
    public class TokenDetails
    {
        [Required]
        [DataMember]
        public TokenType TokenType { get; set; }

        [Required]
        [DataMember]
        public string Token { get; set; }

        [Required]
        [DataMember]
        public TokenUsageType TokenUsageType { get; set; }
    }
}
