using LocksmithBusinessLogic.ReportMgmt;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;
using Common;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    /// <summary>
    /// Requires ReadOnly permission for the whole controller.
    /// </summary>
    [RequirePermission(PermissionsType.ReadOnly)]
    public class ExportDetailedReportsAsCsvController : ApiController
    {
        private readonly IDeviceReportManager DeviceReportManager;

        /// <summary>
        /// Constructor of the Export Policy Results to CSV Controller
        /// </summary>
        /// <param name="deviceReportManager">Business Logic Manager that encapsulates business logic for 
        /// Providing detailed reports data in CSV format.</param>
        public ExportDetailedReportsAsCsvController(IDeviceReportManager deviceReportManager)
        {
            this.DeviceReportManager = deviceReportManager;
        }


        /// <summary>
        ///  This function gets the detailed device reports as in CSV Format with specified group and report type
        /// </summary>
        /// <returns> Detailed reports data in CSV format.</returns>
        [PublicApi]
        [Route("api/v1/exportDetailedReportsAsCsv")]
        [HttpPost]
        public string Post(DeviceReportExportData deviceReportExportData)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(deviceReportExportData, "deviceReportExportData");

            // The request locale is passed on so the CSV can be formatted for it; the JSON export
            // ignores it.
            string localeInfo = Utility.GetLocaleFromWebRequest(Request);

            // ReportType.Value throws if validation was skipped. The dates are passed as nullable
            // and may be null for non-remediated reports.
            return DeviceReportManager.GetDeviceSummaryReportsExportDataCSV(deviceReportExportData.groupId, deviceReportExportData.ReportType.Value, Utility.GetUser(), deviceReportExportData.FromDate, deviceReportExportData.ToDate, localeInfo);
        }
    }
}
