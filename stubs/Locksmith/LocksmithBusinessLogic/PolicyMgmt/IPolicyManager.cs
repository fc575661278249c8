// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.PolicyMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Xml;
using BusinessObjects;
using Common;
using DataObjects;

namespace LocksmithBusinessLogic.PolicyMgmt
{
    /// <summary>
    /// Policies; user is the signed-in user, clientId "&lt;host address&gt;:&lt;user&gt;".
    /// </summary>
    public interface IPolicyManager
    {
        PolicyVO CreatePolicy(PolicyVO policy, string user, string clientId, LicenseType licenseType);

        IList<PolicyVO> GetPolicies();

        PolicyDetails GetPolicy(Guid id, string user, string clientId);

        void UpdatePolicy(Guid id, PolicyDetails policyDetails, string user, string clientId);

        void RenamePolicy(Guid id, string name, string user, string clientId);

        void DeletePolicy(Guid id, string user, string clientId);

        void LockPolicy(Guid id, string user, string clientId);

        void UnlockPolicy(Guid id, string user, string clientId);

        LockInfo GetPolicyLockInfo(Guid id);

        XmlDocument ExportPolicy(Guid id, string passPhrase, string user, string clientId);

        PolicyImportResult ImportPolicy(PolicyImport policyImport, string user, string clientId);

        XmlNode GetPolicyMetadata(PolicyMetadataType type);
    }
}
