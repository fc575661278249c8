// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using Common;

namespace LocksmithBusinessLogic.ReportMgmt
{
    public class RecommendationsScore
    {
        public int NumPLsHighSeverityWithPass { get; set; }
        public int NumPLsMediumSeverityWithPass { get; set; }
        public int NumPLsLowSeverityWithPass { get; set; }
        public int NumRecsHighSeverityNoPass { get; set; }
        public int NumRecsMediumSeverityNoPass { get; set; }
        public int NumRecsLowSeverityNoPass { get; set; }
        public int NumRecsPass { get; set; }
    }

    public class DeviceSummaryReportsResult
    {
        public ReportType ReportType { get; set; }
        public DateTime ReportDateTime { get; set; }
        public List<Device> Devices { get; set; }
    }

    public class DeviceDetailsReportsResult
    {
        public ReportType ReportType { get; set; }
        public DateTime ReportDateTime { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public PolicyReportResult PolicyDetailsReport { get; set; }
    }

    /// <summary>
    /// A device row of a report.
    /// </summary>
    public class Device
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string HostName { get; set; }
        public string Model { get; set; }
        public string IPAddress { get; set; }
        public bool HasCredentialsSet { get; set; }
        public LSCredentialStatus CredentialStatus { get; set; }
        public LSSupportedStatus DeviceSupportedStatus { get; set; }
        public bool IsLicensed { get; set; }
        public bool IsAuthorized { get; set; }
        public bool IsNewDevice { get; set; }
        public ConnectivityStatus ConnectivityStatus { get; set; }
        public LSSupportedStatus ModelIsSupported { get; set; }
        public LSSupportedStatus NetworkModelIsSupported { get; set; }
        public LSSupportedStatus FWIsSupported { get; set; }
        public LSSupportedStatus NetworkFwIsSupported { get; set; }
        public UIDeviceStatus DeviceStatus { get; set; }
        public UIDeviceStatusExtended DeviceStatusExtended { get; set; }
        public DateTime LastAssessed { get; set; }
        public UIAssessmentStatus AssessmentStatus { get; set; }
        public int NumberRecommendations { get; set; }
        public DateTime LastChangedDate { get; set; }
    }

    /// <summary>
    /// A device with the policies assessed on it.
    /// </summary>
    public class PolicyReportResult : Device
    {
        public List<PolicyAssessed> PolicyAssessed { get; set; }
    }

    public class PolicyAssessed
    {
        public string PolicyName { get; set; }
        public List<PolicyItemsAssessed> PolicyItemAssessed { get; set; }
    }

    public class PolicyItemsAssessed
    {
        public string PolicyItem { get; set; }
        public DateTime DateExecuted { get; set; }
        public string Category { get; set; }
        public bool CanRemediate { get; set; }
        public RecommendationState RecommendationState { get; set; }
        public string SeverityType { get; set; }
        public List<ReasonDetails> Reason { get; set; }
    }

    public class ReasonDetails
    {
        public string PolicyItem { get; set; }
        public ReasonId Reason { get; set; }
        public DateTime DateExecuted { get; set; }
        public bool CanRemediate { get; set; }
        public List<ItemValues> Values { get; set; }
    }

    public class ItemValues
    {
        public Dictionary<string, string> ReasonValue { get; set; }
    }

    /// <summary>
    /// A policy item with the number of devices per severity.
    /// </summary>
    public class PolicyItems
    {
        public string Name { get; set; }
        public string FeatureCategory { get; set; }
        public List<SeverityDetails> SeverityDetails { get; set; }
    }

    public class SeverityDetails
    {
        public SeverityType Severity { get; set; }
        public int DevicesCount { get; set; }
    }
}
