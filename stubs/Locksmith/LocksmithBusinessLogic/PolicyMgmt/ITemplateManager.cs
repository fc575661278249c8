// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.PolicyMgmt), written from its callers in src/.
using System.Collections.Generic;
using Common;

namespace LocksmithBusinessLogic.PolicyMgmt
{
    public interface ITemplateManager
    {
        List<string> GetPolicyTemplates(LicenseType licenseType);
    }
}
