// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.ReportMgmt
{
    public class ScheduledReportsManager : IScheduledReportsManager
    {
        public IList<ScheduledReportsVO> Get()
        {
            throw new NotImplementedException();
        }

        public ScheduledReportsVO Get(Guid id)
        {
            throw new NotImplementedException();
        }

        public ScheduledReportsVO Create(ScheduledReportsVO scheduledReports, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public void Update(Guid id, ScheduledReportsVO scheduledReports, string userRole, string user)
        {
            throw new NotImplementedException();
        }
    }
}
