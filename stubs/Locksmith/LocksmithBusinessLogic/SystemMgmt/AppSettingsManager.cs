// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;

namespace LocksmithBusinessLogic.SystemMgmt
{
    public class AppSettingsManager : IAppSettingsManager
    {
        public IEnumerable<AppSettings> GetAppSettings()
        {
            throw new NotImplementedException();
        }

        public void UpdateAppSettings(Guid id, AppSettings appSettings)
        {
            throw new NotImplementedException();
        }
    }
}
