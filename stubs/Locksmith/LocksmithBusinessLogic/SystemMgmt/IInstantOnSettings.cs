// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System.Collections.Generic;

namespace LocksmithBusinessLogic.SystemMgmt
{
    /// <summary>
    /// Reads the Instant-On settings; they are updated through the Locksmith service.
    /// </summary>
    public interface IInstantOnSettings
    {
        IEnumerable<InstantOnSettings> GetInstantOnSettings();
    }
}
