// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.IO;
using Common;

namespace LocksmithBusinessLogic.ReportMgmt
{
    public class DeviceReportManager : IDeviceReportManager
    {
        public DeviceSummaryReportsResult GetDeviceSummaryReports(Guid groupId, ReportType reportType)
        {
            throw new NotImplementedException();
        }

        public DeviceDetailsReportsResult GetDeviceDetailsReports(Guid deviceId, ReportType reportType, DateTime? fromDate, DateTime? toDate)
        {
            throw new NotImplementedException();
        }

        public MemoryStream RetrieveExecutiveSummaryReportsAsPDF(Guid groupId, string user)
        {
            throw new NotImplementedException();
        }

        public string GetDeviceSummaryReportsExportDataCSV(Guid groupId, ReportType reportType, string user, DateTime? fromDate, DateTime? toDate, string locale)
        {
            throw new NotImplementedException();
        }

        public List<PolicyReportResult> GetDeviceSummaryReportsExportData(Guid groupId, ReportType reportType, DateTime? fromDate, DateTime? toDate)
        {
            throw new NotImplementedException();
        }

        public List<PolicyItems> GetPolicyItemsAssessed(Guid groupId)
        {
            throw new NotImplementedException();
        }
    }
}
