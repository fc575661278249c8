/*
 * Certificate details shaped for the web layer, with every value rendered as text except the
 * private-key flag and the extension list. The setters are internal, so only code in this
 * assembly, such as CertificateExtensions, fills them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using BusinessObjects;

namespace IXVEVO.Selbelia.Web.CertificateMgmt
{
    public class Certificate
    {
        /// <summary>
        /// Starting with an empty list lets the converter add extensions without a null check.
        /// </summary>
        public Certificate()
        {
            Extensions = new List<Extension>();
        }
        [DataMember]
        public string FriendlyName { get; internal set; }
        [DataMember]
        public string SubjectName { get; internal set; }
        [DataMember]
        public string Thumbprint { get; internal set; }
        [DataMember]
        public string Issuer { get; internal set; }
        [DataMember]
        public string IssuedTo { get; internal set; }
        /// <summary>
        /// The dates are strings copied as-is from the business object's NotAfter and NotBefore.
        /// </summary>
        [DataMember]
        public string ValidTo { get; internal set; }
        [DataMember]
        public string ValidFrom { get; internal set; }
        [DataMember]
        public string PublicKey { get; internal set; }
        [DataMember]
        public string PublicKeyAlgorithm { get; internal set; }
        [DataMember]
        public string SerialNumber { get; internal set; }
        [DataMember]
        public string SignatureAlgorithm { get; internal set; }
        [DataMember]
        public string Version { get; internal set; }
        [DataMember]
        public bool HasPrivateKey { get; internal set; }
        [DataMember]
        public IList<Extension> Extensions { get; internal set; }
        [DataMember]
        public string SimpleName { get; internal set; }
        
    }
}
