// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;

namespace LocksmithBusinessLogic.SystemMgmt
{
    public class InstantOnSettingsManager : IInstantOnSettings
    {
        public IEnumerable<InstantOnSettings> GetInstantOnSettings()
        {
            throw new NotImplementedException();
        }
    }
}
