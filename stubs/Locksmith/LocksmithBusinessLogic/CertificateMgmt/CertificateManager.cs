// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.CertificateMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BusinessObjects;

namespace LocksmithBusinessLogic.CertificateMgmt
{
    /// <summary>
    /// Reads the details of a base64 (DER or PEM) certificate; the certificates read are kept in
    /// the store and make up the server's list.
    /// </summary>
    public class CertificateManager : ICertificateManager
    {
        public List<CertInfoVO> GetCertificates()
        {
            lock (Store.Sync)
            {
                return Store.Certificates.Values.OrderBy(c => c.SubjectName).ToList();
            }
        }

        public List<CertInfoVO> GetCertificate(string base64EncodedString)
        {
            if (string.IsNullOrWhiteSpace(base64EncodedString))
            {
                throw new ArgumentNullException("base64EncodedString");
            }

            X509Certificate2 certificate;
            try
            {
                var text = string.Concat(base64EncodedString.Split('\n').Where(l => !l.StartsWith("-----")));
                certificate = new X509Certificate2(Convert.FromBase64String(text));
            }
            catch (CryptographicException e)
            {
                throw new ArgumentException("Not a certificate: " + e.Message);
            }

            var info = new CertInfoVO
            {
                FriendlyName = certificate.FriendlyName,
                SimpleName = certificate.GetNameInfo(X509NameType.SimpleName, false),
                SubjectName = certificate.Subject,
                Thumbprint = certificate.Thumbprint,
                Version = certificate.Version.ToString(),
                Issuer = certificate.Issuer,
                IssuedTo = certificate.GetNameInfo(X509NameType.SimpleName, false),
                NotBefore = certificate.NotBefore.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss 'UTC'"),
                NotAfter = certificate.NotAfter.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss 'UTC'"),
                PublicKey = certificate.GetPublicKeyString(),
                PublicKeyAlgorithm = Name(certificate.PublicKey.Oid),
                PublicKeyAlgorithmSize = KeySize(certificate),
                SerialNumber = certificate.SerialNumber,
                SignatureAlgorithm = Name(certificate.SignatureAlgorithm),
                HasPrivateKey = certificate.HasPrivateKey,
                Extensions = certificate.Extensions.Cast<X509Extension>().Select(e => new Extension
                {
                    Field = Name(e.Oid),
                    Value = e.Format(false),
                    IsCritical = e.Critical
                }).ToList()
            };
            lock (Store.Sync)
            {
                Store.Certificates[info.Thumbprint] = info;
            }

            return new List<CertInfoVO> { info };
        }

        private static int KeySize(X509Certificate2 certificate)
        {
            try
            {
                return certificate.PublicKey.Key.KeySize;
            }
            catch (Exception e) when (e is NotSupportedException || e is CryptographicException)
            {
                // Mono decodes RSA and DSA keys only; an EC key is the point 04 || X || Y.
                var key = certificate.PublicKey.EncodedKeyValue.RawData;
                return key.Length > 0 && key[0] == 4 ? (key.Length - 1) * 4 : key.Length * 8;
            }
        }

        private static string Name(Oid oid)
        {
            return string.IsNullOrEmpty(oid.FriendlyName) ? oid.Value : oid.FriendlyName;
        }
    }
}
