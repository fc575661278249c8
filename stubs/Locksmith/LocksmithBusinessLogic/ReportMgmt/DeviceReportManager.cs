// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BusinessObjects;
using Common;

namespace LocksmithBusinessLogic.ReportMgmt
{
    /// <summary>
    /// Reports computed from the devices of a group in the store. No item results of an assessment are
    /// stored, so a device shows only its state; a remediated device is an assessed one that passes
    /// now, dated by its last assessment.
    /// </summary>
    public class DeviceReportManager : IDeviceReportManager
    {
        public DeviceSummaryReportsResult GetDeviceSummaryReports(Guid groupId, ReportType reportType)
        {
            return new DeviceSummaryReportsResult
            {
                ReportType = reportType,
                ReportDateTime = DateTime.Now,
                Devices = GroupDevices(groupId).Where(d => Matches(reportType, d, null, null)).Select(Row<Device>).ToList()
            };
        }

        public DeviceDetailsReportsResult GetDeviceDetailsReports(Guid deviceId, ReportType reportType, DateTime? fromDate, DateTime? toDate)
        {
            DeviceVO device;
            lock (Store.Sync)
            {
                device = DeviceMgmt.DeviceManager.Find(new List<Guid> { deviceId })[0];
            }

            var now = DateTime.Now;
            return new DeviceDetailsReportsResult
            {
                ReportType = reportType,
                ReportDateTime = now,
                FromDate = fromDate ?? DateTime.MinValue,
                ToDate = toDate ?? now,
                PolicyDetailsReport = Matches(reportType, device, fromDate, toDate) ? Details(device) : null
            };
        }

        public MemoryStream RetrieveExecutiveSummaryReportsAsPDF(Guid groupId, string user)
        {
            var devices = GroupDevices(groupId);
            string groupName;
            lock (Store.Sync)
            {
                groupName = Store.Groups[groupId].Name;
            }

            return ExecutiveSummaryPdf.Render(groupName, user, devices, RecommendationsScoreManager.Score(devices), GetPolicyItemsAssessed(groupId));
        }

        public string GetDeviceSummaryReportsExportDataCSV(Guid groupId, ReportType reportType, string user, DateTime? fromDate, DateTime? toDate, string locale)
        {
            CultureInfo culture;
            try
            {
                culture = CultureInfo.CreateSpecificCulture(locale ?? string.Empty);
            }
            catch (CultureNotFoundException)
            {
                culture = CultureInfo.InvariantCulture;
            }

            var csv = new StringBuilder("Name,IP Address,Host Name,Model,Assessment Status,Recommendations,Last Assessed,Policy,Connectivity,Credentials,Supported\r\n");
            foreach (var d in GetDeviceSummaryReportsExportData(groupId, reportType, fromDate, toDate))
            {
                var policy = d.PolicyAssessed.Select(p => p.PolicyName).FirstOrDefault();
                var cells = new object[]
                {
                    d.Name, d.IPAddress, d.HostName, d.Model, d.AssessmentStatus, d.NumberRecommendations,
                    d.LastAssessed == DateTime.MinValue ? string.Empty : d.LastAssessed.ToString(culture),
                    policy, d.ConnectivityStatus, d.CredentialStatus, d.DeviceSupportedStatus
                };
                csv.Append(string.Join(",", cells.Select(c => Quote(Convert.ToString(c, culture))))).Append("\r\n");
            }

            return csv.ToString();
        }

        public List<PolicyReportResult> GetDeviceSummaryReportsExportData(Guid groupId, ReportType reportType, DateTime? fromDate, DateTime? toDate)
        {
            return GroupDevices(groupId).Where(d => Matches(reportType, d, fromDate, toDate)).OrderBy(d => d.IPAddress).Select(Details).ToList();
        }

        /// <summary>
        /// Per policy last assessed on the group's devices: the devices it left at each risk.
        /// </summary>
        public List<PolicyItems> GetPolicyItemsAssessed(Guid groupId)
        {
            return GroupDevices(groupId).Where(d => !string.IsNullOrEmpty(d.LastAssessedPolicyName))
                .GroupBy(d => d.LastAssessedPolicyName)
                .Select(g => new PolicyItems
                {
                    Name = g.Key,
                    FeatureCategory = "Policy",
                    SeverityDetails = new List<SeverityDetails>
                    {
                        new SeverityDetails { Severity = SeverityType.High, DevicesCount = g.Count(d => d.UIAssessmentStatus == UIAssessmentStatus.HighRiskFail) },
                        new SeverityDetails { Severity = SeverityType.Medium, DevicesCount = g.Count(d => d.UIAssessmentStatus == UIAssessmentStatus.MediumRiskFail) },
                        new SeverityDetails { Severity = SeverityType.Low, DevicesCount = g.Count(d => d.UIAssessmentStatus == UIAssessmentStatus.LowRiskFail) }
                    }
                }).ToList();
        }

        /// <summary>
        /// The devices of a group (a snapshot); an unknown group is not found.
        /// </summary>
        internal static List<DeviceVO> GroupDevices(Guid groupId)
        {
            lock (Store.Sync)
            {
                var members = Store.GroupDevices[GroupMgmt.GroupManager.Find(groupId).ID];
                return members.Where(Store.Devices.ContainsKey).Select(id => Store.Devices[id]).ToList();
            }
        }

        private static bool Matches(ReportType reportType, DeviceVO d, DateTime? fromDate, DateTime? toDate)
        {
            switch (reportType)
            {
                case ReportType.DevicesAssessedSummary:
                case ReportType.AssessmentDetails:
                    return d.UIAssessmentStatus != UIAssessmentStatus.NotAssessed;
                case ReportType.DevicesNotAssessedSummary:
                    return d.UIAssessmentStatus == UIAssessmentStatus.NotAssessed;
                case ReportType.DevicesRecommendationsSummary:
                case ReportType.RecommendationsDetails:
                    return d.NumberRecommendations > 0;
                case ReportType.DevicesRemediatedSummary:
                case ReportType.RemediationStatus:
                case ReportType.RemediatedReport:
                    return d.UIAssessmentStatus == UIAssessmentStatus.Passed && (fromDate == null || d.LastAssessed >= fromDate) && (toDate == null || d.LastAssessed <= toDate);
                default:
                    return true;
            }
        }

        private static T Row<T>(DeviceVO d) where T : Device, new()
        {
            return new T
            {
                Id = d.ID,
                Name = d.Name,
                HostName = d.HostName ?? d.DeviceHostName,
                Model = d.Model ?? string.Empty,
                IPAddress = d.IPAddress,
                HasCredentialsSet = d.HasCredentialsSet,
                CredentialStatus = d.HasValidCredentials,
                DeviceSupportedStatus = d.IsDeviceSupported,
                IsLicensed = d.IsLicensed,
                IsAuthorized = d.IsAuthorized,
                IsNewDevice = d.IsNewDevice,
                ConnectivityStatus = d.ConnectivityStatus,
                ModelIsSupported = d.ModelIsSupported,
                NetworkModelIsSupported = d.NetworkModelIsSupported,
                FWIsSupported = d.FWIsSupported,
                NetworkFwIsSupported = d.NetworkFWIsSupported,
                DeviceStatus = d.UIDeviceStatus,
                DeviceStatusExtended = d.UIDeviceStatusExtended,
                LastAssessed = d.LastAssessed,
                AssessmentStatus = d.UIAssessmentStatus,
                NumberRecommendations = d.NumberRecommendations,
                LastChangedDate = d.LastAssessed
            };
        }

        private static PolicyReportResult Details(DeviceVO d)
        {
            var result = Row<PolicyReportResult>(d);
            result.PolicyAssessed = new List<PolicyAssessed>();
            if (!string.IsNullOrEmpty(d.LastAssessedPolicyName))
            {
                result.PolicyAssessed.Add(new PolicyAssessed { PolicyName = d.LastAssessedPolicyName, PolicyItemAssessed = new List<PolicyItemsAssessed>() });
            }

            return result;
        }

        private static string Quote(string cell)
        {
            cell = cell ?? string.Empty;
            return cell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? cell : "\"" + cell.Replace("\"", "\"\"") + "\"";
        }
    }
}
