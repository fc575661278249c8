// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.ReportMgmt
{
    /// <summary>
    /// Scheduled reports; they are deleted through the Locksmith service (DeleteTasks).
    /// </summary>
    public interface IScheduledReportsManager
    {
        IList<ScheduledReportsVO> Get();

        ScheduledReportsVO Get(Guid id);

        ScheduledReportsVO Create(ScheduledReportsVO scheduledReports, string user, string clientId);

        void Update(Guid id, ScheduledReportsVO scheduledReports, string userRole, string user);
    }
}
