/*
 * Maps certificate info objects from the business layer into web Certificate objects, one per
 * input, in the same order. Each field is copied as-is except the public-key algorithm, which is
 * combined with its size. Every extension is copied into a new Extension. An empty input gives an
 * empty list, while a null input or a null extension list makes a foreach throw.
 */
using BusinessObjects;
using BusinessObjects.LocksmithExceptions;
using Microsoft.Practices.Unity.Utility;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace IXVEVO.Selbelia.Web.CertificateMgmt
{
    public static class CertificateExtensions
    {
        public static List<Certificate> ConvertCertInfoVOToCertificate(List<CertInfoVO> certsInfoVO)
        {
            List<Certificate> lstCerts = new List<Certificate>();
            foreach (CertInfoVO certInfoVO in certsInfoVO)
            {
                Certificate cert = new Certificate();
                cert.FriendlyName = certInfoVO.FriendlyName;
                cert.SimpleName = certInfoVO.SimpleName;
                cert.SubjectName = certInfoVO.SubjectName;
                cert.Thumbprint = certInfoVO.Thumbprint;
                cert.Version = certInfoVO.Version;
                cert.Issuer = certInfoVO.Issuer;
                cert.ValidTo = certInfoVO.NotAfter;
                cert.ValidFrom = certInfoVO.NotBefore;
                cert.PublicKey = certInfoVO.PublicKey;
                // Example: algorithm "RSA" with size 2048 becomes "RSA (2048)".
                cert.PublicKeyAlgorithm = new StringBuilder().Append(certInfoVO.PublicKeyAlgorithm).Append(" (").Append(certInfoVO.PublicKeyAlgorithmSize).Append(")").ToString();
                cert.SerialNumber = certInfoVO.SerialNumber;
                cert.SignatureAlgorithm = certInfoVO.SignatureAlgorithm;
                cert.IssuedTo = certInfoVO.IssuedTo;
                cert.HasPrivateKey = certInfoVO.HasPrivateKey;

                foreach (BusinessObjects.Extension voExtension in certInfoVO.Extensions)
                {
                    // The web Extension is a separate type from BusinessObjects.Extension, so the
                    // fields are copied one by one.
                    Extension ext = new Extension();
                    ext.IsCritical = voExtension.IsCritical;
                    ext.Field = voExtension.Field;
                    ext.Value = voExtension.Value;
                    cert.Extensions.Add(ext);
                }
                lstCerts.Add(cert);

            }

            return lstCerts;
        }
    }
}
