// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.CertificateMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.CertificateMgmt
{
    public class CertificateManager : ICertificateManager
    {
        public List<CertInfoVO> GetCertificates()
        {
            throw new NotImplementedException();
        }

        public List<CertInfoVO> GetCertificate(string base64EncodedString)
        {
            throw new NotImplementedException();
        }
    }
}
