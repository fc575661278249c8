// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.Localization), written from its callers in src/.
using System.Collections.Generic;

namespace LocksmithBusinessLogic.Localization
{
    public interface IDisplayStringsManager
    {
        Dictionary<string, string> Get(string locale);
    }
}
