// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using Common;
using Common.AuditLogging;
using LocksmithCore;
using Newtonsoft.Json;

namespace LocksmithBusinessLogic.ReportMgmt
{
    /// <summary>
    /// Scheduled reports in the store, names unique; running them (mail, files) is not performed. A
    /// guest may change only the schedules it made.
    /// </summary>
    public class ScheduledReportsManager : IScheduledReportsManager
    {
        public IList<ScheduledReportsVO> Get()
        {
            lock (Store.Sync)
            {
                return Store.ScheduledReports.Values.OrderBy(s => s.CreatedDate).Select(Copy).ToList();
            }
        }

        public ScheduledReportsVO Get(Guid id)
        {
            lock (Store.Sync)
            {
                return Copy(Find(id));
            }
        }

        public ScheduledReportsVO Create(ScheduledReportsVO scheduledReports, string user, string clientId)
        {
            if (scheduledReports == null)
            {
                throw new ArgumentNullException("scheduledReports");
            }

            var stored = Copy(scheduledReports);
            lock (Store.Sync)
            {
                Check(Guid.Empty, stored);
                stored.ID = Guid.NewGuid();
                stored.CreatedDate = DateTime.Now;
                stored.ScheduledBy = user;
                stored.LastRunDate = DateTime.MinValue;
                stored.LastRunStatus = "NotRun";
                Store.ScheduledReports[stored.ID] = stored;
            }

            BizLogicMgr.AuditLog.Info("Scheduled report created: " + stored.Name, user, LogUtils.GetIPAddress(), AuditLoggingOutcome.Success);
            return Copy(stored);
        }

        public void Update(Guid id, ScheduledReportsVO scheduledReports, string userRole, string user)
        {
            if (scheduledReports == null)
            {
                throw new ArgumentNullException("scheduledReports");
            }

            var updated = Copy(scheduledReports);
            lock (Store.Sync)
            {
                var old = Find(id);
                if (string.Equals(userRole, "Guest", StringComparison.OrdinalIgnoreCase) && !string.Equals(old.ScheduledBy, user, StringComparison.OrdinalIgnoreCase))
                {
                    throw new UnauthorizedAccessException("Guest user can't change other's schedules.");
                }

                Check(id, updated);
                updated.ID = id;
                updated.CreatedDate = old.CreatedDate;
                updated.ScheduledBy = old.ScheduledBy;
                updated.LastRunDate = old.LastRunDate;
                updated.LastRunStatus = old.LastRunStatus;
                Store.ScheduledReports[id] = updated;
            }

            BizLogicMgr.AuditLog.Info("Scheduled report updated: " + updated.Name, user, LogUtils.GetIPAddress(), AuditLoggingOutcome.Success);
        }

        private static ScheduledReportsVO Find(Guid id)
        {
            ScheduledReportsVO found;
            if (!Store.ScheduledReports.TryGetValue(id, out found))
            {
                throw new ExceptionNotFound("No scheduled report " + id);
            }

            return found;
        }

        /// <summary>
        /// Name unique among the others, group known (its name is taken), files go to the export folder.
        /// </summary>
        private static void Check(Guid id, ScheduledReportsVO report)
        {
            if (string.IsNullOrWhiteSpace(report.Name))
            {
                throw new ArgumentException("A scheduled report needs a name.");
            }

            if (Store.ScheduledReports.Values.Any(s => s.ID != id && string.Equals(s.Name, report.Name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ExceptionDuplicateName("A scheduled report named " + report.Name + " exists.");
            }

            report.GroupName = GroupMgmt.GroupManager.Find(report.GroupID).Name;
            report.EmailAddresses = report.EmailAddresses ?? new List<string>();
            report.FileLocation = string.IsNullOrEmpty(report.FileLocation) ? string.Empty : DataConstants.exportReportsFileLocation;
        }

        private static ScheduledReportsVO Copy(ScheduledReportsVO report)
        {
            return JsonConvert.DeserializeObject<ScheduledReportsVO>(JsonConvert.SerializeObject(report));
        }
    }
}
