// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.CertificateMgmt), written from its callers in src/.
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.CertificateMgmt
{
    public interface ICertificateManager
    {
        List<CertInfoVO> GetCertificates();

        List<CertInfoVO> GetCertificate(string base64EncodedString);
    }
}
