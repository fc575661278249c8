/*
 * Data holder for one Base64 string, a list of Base64 strings and a boolean flag, with each member
 * marked for data-contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.CertificateMgmt
{
    public class Base64Encoded
    {
        [DataMember]
        public string Base64EncodedString { get; set; }

        [DataMember]
        public List<string> Base64EncodedStringsArray { get; set; }
        
        [DataMember]
        public bool BoolValue { get; set; }
    }
}
