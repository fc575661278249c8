// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.PolicyMgmt), written from its callers in src/.
using System.Collections.Generic;
using Common;

namespace LocksmithBusinessLogic.PolicyMgmt
{
    /// <summary>
    /// The templates of PolicyItems.xml offered under the licence type.
    /// </summary>
    public class TemplateManager : ITemplateManager
    {
        public List<string> GetPolicyTemplates(LicenseType licenseType)
        {
            return PolicyItems.Templates(licenseType);
        }
    }
}
