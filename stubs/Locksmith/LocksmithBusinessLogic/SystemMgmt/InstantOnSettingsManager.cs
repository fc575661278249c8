// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System.Collections.Generic;

namespace LocksmithBusinessLogic.SystemMgmt
{
    /// <summary>
    /// Reads the settings that the Locksmith service's UpdateInstantOnSettings stores (replaced whole, never changed in place).
    /// </summary>
    public class InstantOnSettingsManager : IInstantOnSettings
    {
        public IEnumerable<InstantOnSettings> GetInstantOnSettings()
        {
            lock (Store.Sync)
            {
                return new[] { Store.InstantOnSettings };
            }
        }
    }
}
