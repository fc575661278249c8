namespace IXVEVO.Selbelia.Web.CertificateMgmt
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Web.Http;
    using global::Common.LocksmithLog;
    using global::LocksmithBusinessLogic.CertificateMgmt;

    /// <summary>
    /// Controls all certificate endpoints.
    /// </summary>
    public class CertificatesController: ApiController
    {
        /// <summary>
        /// Certificate Manager, handles all bll for certificates.
        /// </summary>
        private readonly ICertificateManager certificateManager;

        /// <summary>
        /// Constructor for a certificates endpoint.
        /// </summary>
        /// <param name="certificateManager">Certificate Manager.</param>
        public CertificatesController(ICertificateManager certificateManager)
        {
            this.certificateManager = certificateManager;
        }

        /// <summary>
        /// Gets this instance.
        /// </summary>
        /// <returns>A list of all certificates.</returns>
        [Route("api/v1/certificates")]
        [HttpGet]
        public List<Certificate> Get()
        {
            List<global::BusinessObjects.CertInfoVO> certInfoVOs = this.certificateManager.GetCertificates();

            // Converts every record the manager returns for the list endpoint; an empty list from
            // the manager yields an empty response list.
            return CertificateExtensions.ConvertCertInfoVOToCertificate(certInfoVOs);
        }
        /// <summary>
        /// Validate whether certificate is root certificate.
        /// </summary>
        /// <param name="obj"> List of base64 encoded certificates.</param>
        /// <returns> indicates is root certificate.</returns>
        [Route("api/v1/certificates/rootCertificate")]
        [HttpPost]
        public bool IsRootCertificate(Base64Encoded obj)
        {
            // The result defaults to the caller's BoolValue and stays unchanged if no certificate
            // could be examined.
            List<X509Certificate2> x509CertificateList = new List<X509Certificate2>();
            bool isRootCertificate = obj.BoolValue;
            // Returns null when any entry is null or empty, so one blank entry skips all chain
            // checks.
            x509CertificateList = ValueAsCert(obj.Base64EncodedStringsArray);

            if (x509CertificateList != null)
            {
                try
                {
                    // Each certificate overwrites the result, so only the last one examined
                    // decides the answer.
                    foreach (X509Certificate2 x509Cert in x509CertificateList)
                    {
                        if (x509Cert != null)
                        {
                            // Build's own return value is ignored; only the number of chain
                            // elements is used.
                            X509Chain chain = new X509Chain();

                            // Add certificate to chain, and build.
                            chain.Build(x509Cert);
                            // A single-element chain means nothing above the certificate was
                            // found, reported as true; two or more elements report false.
                            if (chain.ChainElements.Count == 1)
                            {
                                isRootCertificate = true;
                            }
                            else
                            {
                                isRootCertificate = false;
                            }
                        }
                    }
                }
                catch (System.Security.Cryptography.CryptographicException e)
                {
                    // A failure stops the loop and returns whatever the previous certificates set.
                    ServiceLogger.Error("SetIntermediateValue - Error: " + e.Message);
                }
                catch (ArgumentException e)
                {
                    ServiceLogger.Error("SetIntermediateValue - Error: " + e.Message);
                }
            }

            return isRootCertificate;
        }
        /// <summary>
        /// Gets the certificate for the given encoded value.
        /// </summary>
        /// <param name="id">The base64 encoded value.</param>
        /// <returns>The first matching certificate.</returns>
        [Route("api/v1/certificates")]
        [HttpPost]
        public Certificate Post(Base64Encoded id)
        {
            List<global::BusinessObjects.CertInfoVO> certInfoVOs = this.certificateManager.GetCertificate(id.Base64EncodedString);
            // Indexes the first converted record; an empty result from the manager throws here.
            return CertificateExtensions.ConvertCertInfoVOToCertificate(certInfoVOs)[0];
        }

        /// <summary>
        /// Return the certficate list based on the certificates list provided.
        /// </summary>
        /// <param name="CertificateList"> Base 64 encoded certificates which is a list.</param>
        /// <returns>X509 certificates list.</returns>
        private List<X509Certificate2> ValueAsCert(List<string> CertificateList)
        {
            // Entries that fail to decode are logged and dropped, so the returned list can be
            // shorter than the input.
            List<X509Certificate2> x509Certificates = new List<X509Certificate2>();
            // Checked up front so a blank entry rejects the whole list rather than being skipped.
            bool isNullorEmpty = CertificateList.Any(str => string.IsNullOrEmpty(str));
            if (!isNullorEmpty)
            {
                foreach (string certificate in CertificateList)
                {
                    if (string.IsNullOrEmpty(certificate))
                    {
                        x509Certificates.Add(null);
                    }
                    else
                    {
                        try
                        {
                            x509Certificates.Add(new X509Certificate2(System.Convert.FromBase64String(certificate)));
                        }
                        catch (System.Security.Cryptography.CryptographicException e)
                        {
                            ServiceLogger.Error("ValueAsCert - Error: " + e.Message);
                        }
                    }
                }
            }
            else if (isNullorEmpty)
            {
                return null;
            }

            return x509Certificates;
        }
    }
}
