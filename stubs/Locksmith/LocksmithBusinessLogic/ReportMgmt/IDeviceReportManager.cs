// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.IO;
using Common;

namespace LocksmithBusinessLogic.ReportMgmt
{
    public interface IDeviceReportManager
    {
        DeviceSummaryReportsResult GetDeviceSummaryReports(Guid groupId, ReportType reportType);

        DeviceDetailsReportsResult GetDeviceDetailsReports(Guid deviceId, ReportType reportType, DateTime? fromDate, DateTime? toDate);

        MemoryStream RetrieveExecutiveSummaryReportsAsPDF(Guid groupId, string user);

        string GetDeviceSummaryReportsExportDataCSV(Guid groupId, ReportType reportType, string user, DateTime? fromDate, DateTime? toDate, string locale);

        List<PolicyReportResult> GetDeviceSummaryReportsExportData(Guid groupId, ReportType reportType, DateTime? fromDate, DateTime? toDate);

        List<PolicyItems> GetPolicyItemsAssessed(Guid groupId);
    }
}
