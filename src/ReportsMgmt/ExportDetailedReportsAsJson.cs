using LocksmithBusinessLogic.ReportMgmt;
using System.Web.Http;
using System.Collections.Generic;
using IXVEVO.Selbelia.Web.Authentication;
using Common;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    /// <summary>
    /// Export request shared by the CSV and JSON controllers. An omitted groupId deserializes as
    /// Guid.Empty.
    /// </summary>
    [DataContract]
    public class DeviceReportExportData
    {
        [DataMember]
        public System.Guid groupId { get; set; }

        [DataMember]
        [Required]
        public ReportType? ReportType { get; set; }

        [DataMember]
        [ValidateFromToDate("ToDate", "ReportType")]
        public System.DateTime? FromDate { get; set; }

        [DataMember]
        public System.DateTime? ToDate { get; set; }
    }

    [RequirePermission(PermissionsType.ReadOnly)]
    public class ExportDetailedReportsAsJsonController : ApiController
    {
        private readonly IDeviceReportManager DeviceReportManager;

        /// <summary>
        /// Constructor of the Export Policy Results to Json Controller
        /// </summary>
        /// <param name="deviceReportManager">Business Logic Manager that encapsulates business logic for 
        /// Providing detailed reports data in Json format.</param>
        public ExportDetailedReportsAsJsonController(IDeviceReportManager deviceReportManager)
        {
            this.DeviceReportManager = deviceReportManager;
        }

        /// <summary>
        ///  This function gets the detailed device reports as in Json Format with specified group and report type
        /// </summary>
        /// <returns> Detailed reports data in Json format.</returns>
        [Route("api/v1/exportDetailedReportsAsJson")]
        [HttpPost]
        public List<PolicyReportResult> Post(DeviceReportExportData deviceReportExportData)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(deviceReportExportData, "deviceReportExportData");

            // Unlike the CSV export, no user or locale is passed here.
            var result = DeviceReportManager.GetDeviceSummaryReportsExportData(deviceReportExportData.groupId, deviceReportExportData.ReportType.Value, deviceReportExportData.FromDate, deviceReportExportData.ToDate);

            return DeviceReportExtension.ConvertToWebPolicyReportResultForExport(result);
        }
    }
}
