// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic
{
    public static partial class Store
    {
        /// <summary>
        /// The certificates posted to the server, by thumbprint.
        /// </summary>
        public static readonly Dictionary<string, CertInfoVO> Certificates = new Dictionary<string, CertInfoVO>();
    }
}
