// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using Common.AuditLogging;
using LocksmithCore;

namespace LocksmithBusinessLogic.SystemMgmt
{
    /// <summary>
    /// The one app-settings record (replaced whole, never changed in place).
    /// </summary>
    public class AppSettingsManager : IAppSettingsManager
    {
        public IEnumerable<AppSettings> GetAppSettings()
        {
            lock (Store.Sync)
            {
                return new[] { Store.AppSettings };
            }
        }

        public void UpdateAppSettings(Guid id, AppSettings appSettings)
        {
            if (appSettings == null)
            {
                throw new ArgumentNullException("appSettings");
            }

            lock (Store.Sync)
            {
                if (Store.AppSettings.Id != id)
                {
                    throw new ExceptionNotFound("Unknown app settings " + id);
                }

                Store.AppSettings = new AppSettings { Id = id, EnableRemediation = appSettings.EnableRemediation, ResolveIpToHostName = appSettings.ResolveIpToHostName };
            }

            BizLogicMgr.AuditLog.Info("App settings updated", LogUtils.GetUserName(), LogUtils.GetIPAddress(), AuditLoggingOutcome.Success);
        }
    }
}
