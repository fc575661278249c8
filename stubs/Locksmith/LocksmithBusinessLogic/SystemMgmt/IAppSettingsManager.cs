// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;

namespace LocksmithBusinessLogic.SystemMgmt
{
    public interface IAppSettingsManager
    {
        IEnumerable<AppSettings> GetAppSettings();

        void UpdateAppSettings(Guid id, AppSettings appSettings);
    }
}
