/*
 * One certificate extension for the web layer: its field name, its value and its critical flag.
 */
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.CertificateMgmt
{
    public class Extension
    {
        [DataMember]
        public string Field { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public bool IsCritical { get; set; }
    }
}
