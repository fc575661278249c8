// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.PolicyMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using Common;

namespace LocksmithBusinessLogic.PolicyMgmt
{
    public class TemplateManager : ITemplateManager
    {
        public List<string> GetPolicyTemplates(LicenseType licenseType)
        {
            throw new NotImplementedException();
        }
    }
}
