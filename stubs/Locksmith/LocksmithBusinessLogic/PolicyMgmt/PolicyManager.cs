// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.PolicyMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Xml;
using BusinessObjects;
using Common;
using DataObjects;

namespace LocksmithBusinessLogic.PolicyMgmt
{
    public class PolicyManager : IPolicyManager
    {
        public PolicyVO CreatePolicy(PolicyVO policy, string user, string clientId, LicenseType licenseType)
        {
            throw new NotImplementedException();
        }

        public IList<PolicyVO> GetPolicies()
        {
            throw new NotImplementedException();
        }

        public PolicyDetails GetPolicy(Guid id, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public void UpdatePolicy(Guid id, PolicyDetails policyDetails, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public void RenamePolicy(Guid id, string name, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public void DeletePolicy(Guid id, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public void LockPolicy(Guid id, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public void UnlockPolicy(Guid id, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public LockInfo GetPolicyLockInfo(Guid id)
        {
            throw new NotImplementedException();
        }

        public XmlDocument ExportPolicy(Guid id, string passPhrase, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public PolicyImportResult ImportPolicy(PolicyImport policyImport, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public XmlNode GetPolicyMetadata(PolicyMetadataType type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The full policy XML template of a policy type (LimitedPolicyManager rebuilds a policy
        /// from it).
        /// </summary>
        public string GetPolicyXML(string policyType)
        {
            throw new NotImplementedException();
        }
    }
}
