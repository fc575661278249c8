using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using IXVEVO.Selbelia.Web.ServiceProxy;
using log4net;
using IXVEVO.Selbelia.Web.Common;
using DataObjects;
using LocksmithBusinessLogic.PolicyMgmt;
using Common;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    /// <summary>
    /// Web API surface for policy CRUD, locking, export and import. The user and client id are
    /// taken from the request context on each call.
    /// </summary>
    public class PoliciesController : ApiController
    {
        private readonly LocksmithBusinessLogic.PolicyMgmt.IPolicyManager policyManager;
        private readonly ITemplateManager templateManager;
        #region Constructor
        public PoliciesController(LocksmithBusinessLogic.PolicyMgmt.IPolicyManager policyManager, ITemplateManager templateManager)
        {
            this.policyManager = policyManager;
            this.templateManager = templateManager;
        }
        #endregion

        #region Create, edit and delete Policy

        /// <summary>
        /// Create a Psoicy and get the id for newly created Policy
        /// Manuplate the policy DTO returned by the methods of LS Business logic's Policy Manager interface to web presentation models
        /// to abstract the business logic from web service calls and protected the integrity of business logic information
        /// </summary>
        /// <returns>the newly created policy</returns>
        [Route("api/v1/policies")]
        [PublicApi]
        [HttpPost]
        public Policy Post(Policy policy)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(policy, "policy");
            string user = Utility.GetUser();
            string clientID = Utility.GetClientID();

            // Get the license info
            LicenseType licenseType = LicenseType.Full;
            // The license is read fresh for every create; it is not cached. The Full default
            // applies only until the reply is read, and a failed call throws.
            using (var lsBusinessLogicProxy = new ServiceProxy.LocksmithServiceClient())
            {
                LicenseMgmt.LicenseDetails licenseDetails = lsBusinessLogicProxy.GetLicenseDetails();
                licenseType = licenseDetails.LicenseType;
            }

            var policyVo = policy.ToLSPolicyVOCreated();
            var result = policyManager.CreatePolicy(policyVo, user, clientID, licenseType);

            return result.ToWebPolicy();

        }

        /// <summary>
        /// Get all policies for the logged in user
        /// Response Code: 200 (OK)
        /// </summary>
        /// <returns>All the policies of the logged in user</returns>
        [HttpGet]
        [Route("api/v1/policies")]
        public IEnumerable<Policy> Get()
        {
            // Every returned policy goes through ToWebPolicy, so a null PolicyMetaDataVO in any
            // item fails the whole list.
            IList<BusinessObjects.PolicyVO> policyVOs = policyManager.GetPolicies();
            return policyVOs.Select(policy => policy.ToWebPolicy()).ToList();
        }

        /// <summary>
        /// Get a particular policy - policy id of the policy required in the uri
        /// Response Code: 200 (OK)
        /// </summary>
        /// <param name="id">the id of the policy</param>
        /// <returns>the policy for this id, or null if there is none</returns>
        [PublicApi]
        [HttpGet]
        [Route("api/v1/policies/{id:guid}")]
        public PolicyDetails Get(Guid id)
        {
            var policy = policyManager.GetPolicy(id, Utility.GetUser(), Utility.GetClientID());
            
            // An unknown id yields null, which Web API sends as an empty 200 rather than 404.
            if (policy == null)
                return null;

            return policy.ToWebPolicyDetails();
        }

        /// <summary>
        /// Update a policy already existing in the database
        /// Response Code: 204 (No Content) as no new resource is created
        /// </summary>
        /// <param name="id">the id of the policy to be updated</param>
        /// <param name="policyDetails">the policy object to be updated with any new details</param>
        [Route("api/v1/policies/{id:guid}")]
        [PublicApi]
        [HttpPut]
        public void Put(Guid id, PolicyDetails policyDetails)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(policyDetails, "policyDetails");
            // The license lookup inside the conversion runs before UpdatePolicy. Invalid JSON
            // fails with ArgumentException before anything is updated.
            policyManager.UpdatePolicy(id, policyDetails.ToBLPolicyDetails(), Utility.GetUser(), Utility.GetClientID());
        }

        /// <summary>
        /// Update a Psoicy name already existing in the database
        /// Response Code: 204 (No Content) as no new resource is created
        /// </summary>
        [Route("api/v1/policies/{id:guid}/rename")]
        [HttpPost]
        public void Rename(Guid id, Policy policyDetails)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(policyDetails, "policyDetails");
            // Only Name is taken from the body. Its length and character rules apply only if model
            // validation runs.
            policyManager.RenamePolicy(id, policyDetails.Name, Utility.GetUser(), Utility.GetClientID());
        }

        /// <summary>
        /// Delete a particular Policy based upon the policy Id
        /// Response code: 204 (No Content)
        /// </summary>
        /// <param name="id">the id of the policy to be deleted</param>
        [Route("api/v1/policies/{id:guid}")]
        [HttpDelete]
        public void Delete(Guid id)
        {
            // Any permission or existence checks happen inside DeletePolicy.
            policyManager.DeletePolicy(id, Utility.GetUser(), Utility.GetClientID());
        }

        #endregion

        #region Policy Locking and Unlocking, Retreiving the Lock Info of a Policy

        /// <summary>
        /// Lock / Unlock a policy for a particular user
        /// use boolen IsLocked to lock or unlock the object
        /// Unlocking a policy is equivalent to unlock or release the lock from already locked policy
        /// Response code: 204 (no content)
        /// </summary>
        /// <param name="id">the id of the policy to be locked or unlocked</param>
        /// <param name="policyLockStatus">boolean value to indicate if the lock is to be acquired or released</param>
        [PublicApi]
        [HttpPut]
        [Route("api/v1/policies/{id}/lockStatus")]
        public void PolicyLockStatus(Guid id, PolicyLockStatus policyLockStatus)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(policyLockStatus, "policyLockStatus");
            // Locked true acquires the lock for the current user; false releases it. LockedBy and
            // LockedDateTime in the body are ignored.
            if (policyLockStatus.Locked)
                policyManager.LockPolicy(id, Utility.GetUser(), Utility.GetClientID());
            else
                policyManager.UnlockPolicy(id, Utility.GetUser(), Utility.GetClientID());
        }

        [HttpGet]
        [PublicApi]
        [Route("api/v1/policies/{id}/lockStatus")]
        public PolicyLockStatus GetPolicyLockStatus(Guid id)
        {
            // A null LockInfo throws ArgumentNullException in the conversion.
            LockInfo result = policyManager.GetPolicyLockInfo(id);
            return result.ToWebPolicyLockStatus();
        }

        #endregion
        /// <summary>
        /// Exports a policy protected with the given passphrase
        /// Not allowed with a limited license; the passphrase must have at least 8 characters
        /// </summary>
        /// <param name="id">the id of the policy to be exported</param>
        /// <param name="policyExport">Contains the passphrase for the export</param>
        /// <returns>Returns the exported policy as XML</returns>
        [Route("api/v1/policies/{id}/export")]
        [HttpPost]
        public string ExportPolicy(Guid id, PolicyExport policyExport)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(policyExport, "policyExport");

            // Get the license info
            LicenseType licenseType = LicenseType.Full;
            LicenseMgmt.LicenseDetails licenseDetails = null;
            using (var lsBusinessLogicProxy = new ServiceProxy.LocksmithServiceClient())
            {
                licenseDetails = lsBusinessLogicProxy.GetLicenseDetails();
                licenseType = licenseDetails.LicenseType;
            }

            // The license check comes before passphrase validation, so a limited license always
            // gets UnauthorizedAccessException whatever the body holds.
            if (licenseType == LicenseType.Limited) 
                throw new UnauthorizedAccessException("Not authorized to export policy due to limited license type.");

            // Null or fewer than 8 characters is refused. For example, "abc12345" (8 characters)
            // passes and "abc1234" (7) fails.
            if (policyExport.PassPhrase == null || policyExport.PassPhrase.Length < 8)
            {
                throw new ArgumentException("Length is less than 8 charaters");
            }

            var result = policyManager.ExportPolicy(id, policyExport.PassPhrase, Utility.GetUser(), Utility.GetClientID());
            // Returns the XML as a string, so the client receives it as a JSON string value.
            return result.InnerXml;
        }

        /// <summary>
        /// Import a policy
        /// </summary>
        /// <param name="policyImport">the policy data to be imported</param>
        /// <returns>result of the import</returns>
        [Route("api/v1/policies/import")]
        [HttpPost]
        public PolicyImportResult ImportPolicy(PolicyImport policyImport)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(policyImport, "policyImport");

            // Get the license info
            LicenseType licenseType = LicenseType.Full;
            LicenseMgmt.LicenseDetails licenseDetails = null;
            using (var lsBusinessLogicProxy = new ServiceProxy.LocksmithServiceClient())
            {
                licenseDetails = lsBusinessLogicProxy.GetLicenseDetails();
                licenseType = licenseDetails.LicenseType;
            }

            // Import is refused entirely under a limited license, before any data is converted.
            if (licenseType == LicenseType.Limited)
                throw new UnauthorizedAccessException("Not authorized to import policy due to limited license type.");

            var result = policyManager.ImportPolicy(policyImport.ToBLPolicyImport(), Utility.GetUser(), Utility.GetClientID());
            return result.ToWebPolicyImportResult();
        }
    }
}
