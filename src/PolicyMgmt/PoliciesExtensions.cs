/*
 * Converts between the web API's policy, lock-status and import models and the business-logic
 * objects that the policy manager takes and returns. The public extension methods copy fields one
 * by one. Along the way they turn an empty lock owner into a null lock time and a maximum
 * last-used time into null. Configuration items are JSON on the web side and an XmlDocument on the
 * business side. Both conversions ask the license service for the license type on every call, and
 * a limited license sends the conversion through LimitedPolicyManager instead of Json.NET.
 */
using System;
using DataObjects;
using BusinessObjects;
using Common;
using Newtonsoft.Json;
using System.Xml;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    public static class PoliciesExtensions
    {
        /// <summary>
        /// Builds a new value object holding only the name and the policy type, which is stored as
        /// the policy set id; every other field keeps its default.
        /// </summary>
        public static PolicyVO ToLSPolicyVOCreated(this Policy policy)
        {
            PolicyVO policyVo = new PolicyVO();
            policyVo.PolicyMetaDataVO = new PolicyMetaDataVO();
            policyVo.PolicyMetaDataVO.Name = policy.Name;
            policyVo.PolicyMetaDataVO.PolicySetId = policy.PolicyType;
            
            return policyVo;
        }

        public static Policy ToWebPolicy(this PolicyVO lsPolicyVO)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(lsPolicyVO, "lsPolicyVO");

            // A LockedBy equal to string.Empty gives a null lock time, while null or any other
            // owner keeps DateLocked. LastUsed is compared with DateTime.MaxValue by string form,
            // so a value that formats the same as MaxValue is returned as null.
            return new Policy
            {
                Id = lsPolicyVO.PolicyMetaDataVO.ID,
                Name = lsPolicyVO.PolicyMetaDataVO.Name,
                LockedDateTime = lsPolicyVO.PolicyMetaDataVO.LockedBy == string.Empty ? (DateTime?)null : lsPolicyVO.PolicyMetaDataVO.DateLocked,

                LastUpdated = lsPolicyVO.PolicyMetaDataVO.LastUpdated,
                LastUsed = lsPolicyVO.PolicyMetaDataVO.LastUsed.ToString() == DateTime.MaxValue.ToString() ? (DateTime?)null : lsPolicyVO.PolicyMetaDataVO.LastUsed,

                LockedBy = lsPolicyVO.PolicyMetaDataVO.LockedBy,
                PolicyState = lsPolicyVO.PolicyMetaDataVO.PolicyState,
                Version = lsPolicyVO.PolicyMetaDataVO.Version,
                PolicyType = lsPolicyVO.PolicyMetaDataVO.PolicySetId
            };
        }

        public static PolicyDetails ToWebPolicyDetails(this LocksmithBusinessLogic.PolicyMgmt.PolicyDetails businessPolicyDetails)
        {
            // Uses the same empty-LockedBy rule for the lock time, but copies LastUsed unchanged.
            // The XML config items become JSON through ConvertPolicyXMLDocumentToJSON, which makes
            // its own license-service call.
            return new PolicyDetails
            {
                Id = businessPolicyDetails.Id,
                Name = businessPolicyDetails.Name,
                PolicyState = businessPolicyDetails.PolicyState,
                LastUpdated = businessPolicyDetails.LastUpdated,
                LastUsed = businessPolicyDetails.LastUsed,
                LockedBy = businessPolicyDetails.LockedBy,
                LockedDateTime = businessPolicyDetails.LockedBy == string.Empty ? (DateTime?)null : businessPolicyDetails.DateLocked,
                PolicyType = businessPolicyDetails.PolicyType,
                PolicyConfigItems = ConvertPolicyXMLDocumentToJSON(businessPolicyDetails.PolicyConfigItems),
                LatestVersion = businessPolicyDetails.LatestVersion
            };
        }

        public static PolicyLockStatus ToWebPolicyLockStatus(this LockInfo policyLockInfo)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(policyLockInfo, "policyLockInfo");

            // Locked is true whenever who is not the empty string, including when it is null.
            // Example: an empty who gives Locked false with no time, and a user name gives Locked
            // true with the time from when.
            return new PolicyLockStatus
            {
                Locked = policyLockInfo.who != string.Empty,
                LockedBy = policyLockInfo.who,
                LockedDateTime = policyLockInfo.who == string.Empty ? (DateTime?)null : policyLockInfo.when
            };
        }

        public static LocksmithBusinessLogic.PolicyMgmt.PolicyDetails ToBLPolicyDetails(this PolicyDetails policyDetails)
        {

            // Only name, state and config items are carried. PolicyState.Value throws
            // InvalidOperationException when the state is missing, and the JSON conversion can
            // throw ArgumentException.
            return new LocksmithBusinessLogic.PolicyMgmt.PolicyDetails
            {
                Name = policyDetails.Name,
                PolicyState = policyDetails.PolicyState.Value,
                PolicyConfigItems = ConvertPolicyJSONToXMLDocument(policyDetails.PolicyConfigItems)
            };
        }

        public static LocksmithBusinessLogic.PolicyMgmt.PolicyImport ToBLPolicyImport(this PolicyImport policyImport)
        {

            // PolicyName maps to Name and PolicyData maps to Data; the passphrase is passed
            // through unchanged.
            return new LocksmithBusinessLogic.PolicyMgmt.PolicyImport
            {
                Name = policyImport.PolicyName,
                PassPhrase = policyImport.PassPhrase,
                Data = policyImport.PolicyData
            };
        }

        public static PolicyImportResult ToWebPolicyImportResult(this LocksmithBusinessLogic.PolicyMgmt.PolicyImportResult policyImportResult)
        {
            return new PolicyImportResult
            {
                Status = policyImportResult.Status,
                Reason = policyImportResult.Reason
            };
        }

        /// <summary>
        /// Converts the policy config items XML document to JSON document object based on license type selected on the system
        /// </summary>
        /// <param name="policyConfigItems">XML document representing policy config items</param>
        /// <returns>JSON string representing policy config items based on license type</returns>
        private static string ConvertPolicyXMLDocumentToJSON (XmlDocument policyConfigItems)
        {
            // Under a limited license the JSON comes from LimitedPolicyManager; otherwise Json.NET
            // serializes the whole XML document.
            if (GetLicenseType() == LicenseType.Limited)
                return LimitedPolicyManager.convertToPartialPolicyJson(policyConfigItems);

            return JsonConvert.SerializeXmlNode(policyConfigItems);
        }

        /// <summary>
        /// Converts the policy config items JSON string to XML document object based on license type selected on the system
        /// </summary>
        /// <param name="policyConfigItems">JSON string representing policy config items</param>
        /// <returns>XML Document representing policy config items based on license type</returns>
        private static XmlDocument ConvertPolicyJSONToXMLDocument(string policyConfigItems)
        {
            // Under a limited license LimitedPolicyManager builds the XML document from the JSON,
            // and the Json.NET path below is skipped.
            if (GetLicenseType() == LicenseType.Limited)
                return LimitedPolicyManager.convertToFullPolicy(policyConfigItems);

            // Malformed JSON raises JsonReaderException, which is rethrown as ArgumentException;
            // any other exception from Json.NET is not caught here.
            try
            {
                return JsonConvert.DeserializeXmlNode(policyConfigItems);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                throw new ArgumentException("Invalid JSON.");
            }
        }


        /// <summary>
        /// Gets the license type from the business logic service
        /// </summary>
        /// <returns>LicenseType of the system</returns>
        private static LicenseType GetLicenseType()
        {
            // queries LS Business logic for license type

            LicenseMgmt.LicenseDetails licenseDetails = null;
            // A new service client is opened and disposed on every call, so each conversion costs
            // one round trip; the details are read after the client is disposed.
            using (var lsBusinessLogicProxy = new ServiceProxy.LocksmithServiceClient())
            {
                licenseDetails = lsBusinessLogicProxy.GetLicenseDetails();
            }
            return licenseDetails.LicenseType;
        }

    }
}
