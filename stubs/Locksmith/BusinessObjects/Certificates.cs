// Stand-in for the product's BusinessObjects library, written from its callers in src/.
using System.Collections.Generic;

namespace BusinessObjects
{
    /// <summary>A certificate of the server's store, its dates already formatted as text.</summary>
    public class CertInfoVO
    {
        public string FriendlyName { get; set; }
        public string SimpleName { get; set; }
        public string SubjectName { get; set; }
        public string Thumbprint { get; set; }
        public string Version { get; set; }
        public string Issuer { get; set; }
        public string IssuedTo { get; set; }
        public string NotBefore { get; set; }
        public string NotAfter { get; set; }
        public string PublicKey { get; set; }
        public string PublicKeyAlgorithm { get; set; }
        public int PublicKeyAlgorithmSize { get; set; }
        public string SerialNumber { get; set; }
        public string SignatureAlgorithm { get; set; }
        public bool HasPrivateKey { get; set; }
        public List<Extension> Extensions { get; set; } = new List<Extension>();
    }

    /// <summary>One X.509 extension of a certificate.</summary>
    public class Extension
    {
        public string Field { get; set; }
        public string Value { get; set; }
        public bool IsCritical { get; set; }
    }
}
