/*
 * Serves device reports over HTTP. Business-layer report objects fetched through
 * IDeviceReportManager are copied field by field into serializable web types, then returned as
 * JSON or rendered to PDF. For the summary PDF export, the devices are sorted by report type and
 * split into slices of 500, or 1000 above 2000 devices. Each slice is handed to a GeneratePDF
 * worker on the thread pool, and the per-slice streams are merged page by page into one
 * attachment. Controller fields carry the thread pool minimums and the shared ThreadStateInfo
 * between Resolve and its helpers, so the worker minimum can be raised for the render and set back
 * afterwards.
 */
using Common;
using IXVEVO.Selbelia.Web.Authentication;
using IXVEVO.Selbelia.Web.GroupMgmt;
using LocksmithBusinessLogic.ReportMgmt;
using LocksmithCore;
using Microsoft.Practices.Unity.Utility;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Threading;
using System.Web;
using System.Web.Http;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    /// <summary>
    /// Request body for the summary endpoint and the summary PDF export; only members marked
    /// DataMember take part in data contract serialization.
    /// </summary>
    [DataContract]
    public class DeviceSummaryReport
    {
        /// <summary>
        /// The actions read this with .Value, so a request that leaves it out throws
        /// InvalidOperationException instead of reaching the report manager.
        /// </summary>
        [DataMember]
        [Required]
        public ReportType? ReportType { get; set; }

        /// <summary>
        /// Selects the group whose devices are reported; the PDF export also looks up the group's
        /// name by this id.
        /// </summary>
        [DataMember]
        public Guid groupId { get; set; }
    }

    /// <summary>
    /// Copies business-layer report types into the web contract types of the same names; each
    /// converter builds new objects and leaves its input unchanged.
    /// </summary>
    public static class DeviceReportExtension
    {
        /// <summary>
        /// Converts DeviceReportResult (type of business logic) to Web Model.
        /// </summary>
        /// <param name="deviceSummaryReportResultBL"></param>
        /// <returns></returns>
        public static DeviceSummaryReportsResult ConvertToWebDeviceReportResult(LocksmithBusinessLogic.ReportMgmt.DeviceSummaryReportsResult deviceSummaryReportResultBL)
        {
            // A null summary throws here, so Post and the PDF export fail when the manager returns
            // no result rather than sending an empty body.
            Guard.ArgumentNotNull(deviceSummaryReportResultBL, "deviceSummaryReportResultBL");

            // Devices goes through the list overload, so a summary with no devices ends up with
            // Devices null, not an empty list.
            return new DeviceSummaryReportsResult()
            {
                ReportType = deviceSummaryReportResultBL.ReportType,
                ReportDateTime = deviceSummaryReportResultBL.ReportDateTime,
                Devices = ConvertToWebDeviceReportResult(deviceSummaryReportResultBL.Devices)
            };
        }

        /// <summary>
        /// Converts DeviceReportResult (type of business logic) to Web Model.
        /// </summary>
        /// <param name="deviceReportResultBL"></param>
        /// <returns></returns>
        public static List<Device> ConvertToWebDeviceReportResult(List<LocksmithBusinessLogic.ReportMgmt.Device> deviceReportResultBL)
        {
            // Stays null until the first device is copied, so both a null and an empty source list
            // give back null; callers test for null before reading Count.
            List<Device> webDeviceResults = null;

            if (deviceReportResultBL != null)
            {
                Device webDeviceResult;

                foreach (LocksmithBusinessLogic.ReportMgmt.Device deviceReportResultBLItem in deviceReportResultBL)
                {
                    // A new object per source item; reusing one instance would make every entry of
                    // the list the same device.
                    webDeviceResult = new Device();
                    webDeviceResult.Id = deviceReportResultBLItem.Id;
                    webDeviceResult.Name = deviceReportResultBLItem.Name;
                    webDeviceResult.HostName = deviceReportResultBLItem.HostName;
                    webDeviceResult.Model = deviceReportResultBLItem.Model;
                    webDeviceResult.IPAddress = deviceReportResultBLItem.IPAddress;
                    // HasCredentialsSet on the business type is exposed as HasCredentials in the
                    // web model.
                    webDeviceResult.HasCredentials = deviceReportResultBLItem.HasCredentialsSet;

                    webDeviceResult.CredentialStatus = deviceReportResultBLItem.CredentialStatus;
                    webDeviceResult.DeviceSupportedStatus = deviceReportResultBLItem.DeviceSupportedStatus;
                    webDeviceResult.IsLicensed = deviceReportResultBLItem.IsLicensed;
                    webDeviceResult.IsAuthorized = deviceReportResultBLItem.IsAuthorized;

                    webDeviceResult.IsNewDevice = deviceReportResultBLItem.IsNewDevice;
                    webDeviceResult.ConnectivityStatus = deviceReportResultBLItem.ConnectivityStatus;
                    webDeviceResult.ModelIsSupported = deviceReportResultBLItem.ModelIsSupported;
                    webDeviceResult.NetworkModelIsSupported = deviceReportResultBLItem.NetworkModelIsSupported;

                    // The business names FWIsSupported and NetworkFwIsSupported become
                    // FirmwareIsSupported and NetworkFirmwareIsSupported here; the other fields
                    // keep their names.
                    webDeviceResult.FirmwareIsSupported = deviceReportResultBLItem.FWIsSupported;
                    webDeviceResult.NetworkFirmwareIsSupported = deviceReportResultBLItem.NetworkFwIsSupported;
                    webDeviceResult.DeviceStatus = deviceReportResultBLItem.DeviceStatus;
                    webDeviceResult.DeviceStatusExtended = deviceReportResultBLItem.DeviceStatusExtended;
                    webDeviceResult.LastAssessed = deviceReportResultBLItem.LastAssessed;

                    webDeviceResult.AssessmentStatus = deviceReportResultBLItem.AssessmentStatus;
                    webDeviceResult.NumberRecommendations = deviceReportResultBLItem.NumberRecommendations;
                    webDeviceResult.LastChangedDate = deviceReportResultBLItem.LastChangedDate;

                    if (webDeviceResults == null)
                        webDeviceResults = new List<Device>();

                    webDeviceResults.Add(webDeviceResult);
                }
            }
            return webDeviceResults;
        }
        /// <summary>
        /// Converts DeviceDetailsReportsResultsResult (type of business logic) to Web Model.
        /// </summary>
        /// <param name="deviceDetailsReportsResultBL"></param>
        /// <returns></returns>
        public static DeviceDetailsReportsResult ConvertToWebDetailsReportResult(LocksmithBusinessLogic.ReportMgmt.DeviceDetailsReportsResult deviceDetailsReportsResultBL)
        {
            // Unlike the policy converter below, a null top-level result throws instead of mapping
            // to null.
            Guard.ArgumentNotNull(deviceDetailsReportsResultBL, "deviceDetailsReportsResultBL");

            // Report metadata and the date range are copied as they are; only the nested policy
            // report needs a deep conversion.
            return new DeviceDetailsReportsResult()
            {
                ReportType = deviceDetailsReportsResultBL.ReportType,
                ReportDateTime = deviceDetailsReportsResultBL.ReportDateTime,
                FromDate = deviceDetailsReportsResultBL.FromDate,
                ToDate = deviceDetailsReportsResultBL.ToDate,
                PolicyDetailsReport = ConvertToWebPolicyReportResult(deviceDetailsReportsResultBL.PolicyDetailsReport)
            };

        }

        /// <summary>
        /// Converts PolicyReportResult (type of business logic) to Web Model.
        /// </summary>
        /// <param name="policyReportResultBL"></param>
        /// <returns></returns>
        public static PolicyReportResult ConvertToWebPolicyReportResult(LocksmithBusinessLogic.ReportMgmt.PolicyReportResult policyReportResultBL)
        {
            // Null input gives null output, so a details report without a policy report serializes
            // with PolicyDetailsReport null.
            PolicyReportResult webPolicyReportResult = null;

            if (policyReportResultBL != null)
            {
                webPolicyReportResult = new PolicyReportResult();

                //copy device object contents
                webPolicyReportResult.Id = policyReportResultBL.Id;
                webPolicyReportResult.Name = policyReportResultBL.Name;
                webPolicyReportResult.HostName = policyReportResultBL.HostName;
                webPolicyReportResult.Model = policyReportResultBL.Model;
                webPolicyReportResult.IPAddress = policyReportResultBL.IPAddress;
                // Device fields use the same renames as the device list converter
                // (HasCredentialsSet, FWIsSupported, NetworkFwIsSupported).
                webPolicyReportResult.HasCredentials = policyReportResultBL.HasCredentialsSet;
                webPolicyReportResult.CredentialStatus = policyReportResultBL.CredentialStatus;
                webPolicyReportResult.DeviceSupportedStatus = policyReportResultBL.DeviceSupportedStatus;
                webPolicyReportResult.IsLicensed = policyReportResultBL.IsLicensed;
                webPolicyReportResult.IsAuthorized = policyReportResultBL.IsAuthorized;

                webPolicyReportResult.IsNewDevice = policyReportResultBL.IsNewDevice;
                webPolicyReportResult.ConnectivityStatus = policyReportResultBL.ConnectivityStatus;
                webPolicyReportResult.ModelIsSupported = policyReportResultBL.ModelIsSupported;
                webPolicyReportResult.NetworkModelIsSupported = policyReportResultBL.NetworkModelIsSupported;

                webPolicyReportResult.FirmwareIsSupported = policyReportResultBL.FWIsSupported;
                webPolicyReportResult.NetworkFirmwareIsSupported = policyReportResultBL.NetworkFwIsSupported;
                webPolicyReportResult.DeviceStatus = policyReportResultBL.DeviceStatus;
                webPolicyReportResult.DeviceStatusExtended = policyReportResultBL.DeviceStatusExtended;
                webPolicyReportResult.LastAssessed = policyReportResultBL.LastAssessed;

                webPolicyReportResult.AssessmentStatus = policyReportResultBL.AssessmentStatus;
                webPolicyReportResult.NumberRecommendations = policyReportResultBL.NumberRecommendations;
                webPolicyReportResult.LastChangedDate = policyReportResultBL.LastChangedDate;

                // Each nested level follows one rule: a null source list stays null, while a
                // non-null list becomes a new list, possibly empty. For example, PolicyAssessed
                // null gives null, and PolicyAssessed with zero entries gives an empty list.
                if (policyReportResultBL.PolicyAssessed != null)
                {
                    webPolicyReportResult.PolicyAssessed = new List<PolicyAssessed>();
                    // These variables are declared once and reassigned, but a new instance is
                    // still created for every item, so no two entries share an object.
                    PolicyAssessed webPolicyAssessed;
                    PolicyItemsAssessed webPolicyItemAssessed;
                    ReasonDetails webReasonDetails;
                    ItemValues webValues;
                    // Walks policies, then their assessed items, then each item's reasons, then
                    // each reason's values, copying one level at a time in source order.
                    foreach (LocksmithBusinessLogic.ReportMgmt.PolicyAssessed policyAssessedBL in policyReportResultBL.PolicyAssessed)
                    {
                        webPolicyAssessed = new PolicyAssessed();
                        webPolicyAssessed.PolicyName = policyAssessedBL.PolicyName;

                        if (policyAssessedBL.PolicyItemAssessed != null)
                        {
                            webPolicyAssessed.PolicyItemAssessed = new List<PolicyItemsAssessed>();
                            //populate Policy Item Assessed
                            foreach (LocksmithBusinessLogic.ReportMgmt.PolicyItemsAssessed policyItemAssessedBL in policyAssessedBL.PolicyItemAssessed)
                            {
                                webPolicyItemAssessed = new PolicyItemsAssessed();
                                webPolicyItemAssessed.PolicyItem = policyItemAssessedBL.PolicyItem;

                                webPolicyItemAssessed.DateExecuted = policyItemAssessedBL.DateExecuted;
                                webPolicyItemAssessed.Category = policyItemAssessedBL.Category;
                                webPolicyItemAssessed.CanRemediate = policyItemAssessedBL.CanRemediate;
                                webPolicyItemAssessed.RecommendationState = policyItemAssessedBL.RecommendationState;
                                webPolicyItemAssessed.SeverityType = policyItemAssessedBL.SeverityType;

                                // Reasons carry their own PolicyItem, DateExecuted and
                                // CanRemediate, which are copied separately from the item-level
                                // fields above.
                                if (policyItemAssessedBL.Reason != null)
                                {
                                    webPolicyItemAssessed.Reason = new List<ReasonDetails>();
                                    foreach (LocksmithBusinessLogic.ReportMgmt.ReasonDetails reasonDetailsBL in policyItemAssessedBL.Reason)
                                    {
                                        webReasonDetails = new ReasonDetails();

                                        webReasonDetails.PolicyItem = reasonDetailsBL.PolicyItem;
                                        webReasonDetails.Reason = reasonDetailsBL.Reason;
                                        webReasonDetails.DateExecuted = reasonDetailsBL.DateExecuted;
                                        webReasonDetails.CanRemediate = reasonDetailsBL.CanRemediate;

                                        // Only ReasonValue is carried over from each value entry.
                                        if (reasonDetailsBL.Values != null)
                                        {
                                            webReasonDetails.Values = new List<ItemValues>();
                                            foreach (LocksmithBusinessLogic.ReportMgmt.ItemValues valuesBL in reasonDetailsBL.Values)
                                            {
                                                webValues = new ItemValues();
                                                webValues.ReasonValue = valuesBL.ReasonValue;
                                                webReasonDetails.Values.Add(webValues);
                                            }
                                        }

                                        webPolicyItemAssessed.Reason.Add(webReasonDetails);
                                    }
                                }

                                webPolicyAssessed.PolicyItemAssessed.Add(webPolicyItemAssessed);
                            }
                        }

                        // A policy is added only after its nested lists are filled, so output
                        // order matches source order at every level.
                        webPolicyReportResult.PolicyAssessed.Add(webPolicyAssessed);
                    }
                }
            }
            return webPolicyReportResult;
        }

        /// <summary>
        /// Get the list of Policy Item and its severity break up from the business logic layer and convert it to the  
        /// web UI format to be displayed in the executible summary report UI.
        /// </summary>
        /// <param name="policyItemsBL"></param>
        /// <returns></returns>
        public static List<PolicyItems> ConvertToWebPolicyItems(this List<LocksmithBusinessLogic.ReportMgmt.PolicyItems> policyItemsBL)
        {
            // Always returns a list, which is empty for an empty input.
            List<PolicyItems> webPolicyItems = new List<PolicyItems>();

            PolicyItems webPolicyItem;
            SeverityDetails webSeverity;
            // There is no null check, so a null policyItemsBL throws NullReferenceException when
            // the foreach starts.
            foreach (LocksmithBusinessLogic.ReportMgmt.PolicyItems policyItemBL in policyItemsBL)
            {
                webPolicyItem = new PolicyItems();
                webPolicyItem.Name = policyItemBL.Name;
                webPolicyItem.FeatureCategory = policyItemBL.FeatureCategory;
                webPolicyItem.SeverityDetails = new List<SeverityDetails>();

                // Every item must carry a non-null SeverityDetails list, because it is iterated
                // without a check.
                foreach (LocksmithBusinessLogic.ReportMgmt.SeverityDetails severityDetailsBL in policyItemBL.SeverityDetails)
                {
                    webSeverity = new SeverityDetails();
                    webSeverity.Severity = severityDetailsBL.Severity;
                    // The business DevicesCount is exposed as Count.
                    webSeverity.Count = severityDetailsBL.DevicesCount;
                    webPolicyItem.SeverityDetails.Add(webSeverity);
                }
                webPolicyItems.Add(webPolicyItem);
            }

            return webPolicyItems;
        }

        /// <summary>
        /// Converts List<PolicyReportResult> (type of business logic) to Web Model.
        /// </summary>
        /// <param name="policyReportResultsBL"></param>
        /// <returns></returns>
        public static List<PolicyReportResult> ConvertToWebPolicyReportResultForExport(List<LocksmithBusinessLogic.ReportMgmt.PolicyReportResult> policyReportResultsBL)
        {
            // Uses the same lazy creation as the device list converter: null or empty input
            // returns null. A null element becomes a null entry, since
            // ConvertToWebPolicyReportResult maps null to null.
            List<PolicyReportResult> webPolicyReportResults = null;

            if (policyReportResultsBL != null)
            {
                foreach (LocksmithBusinessLogic.ReportMgmt.PolicyReportResult policyReportResultBL in policyReportResultsBL)
                {
                    if (webPolicyReportResults == null)
                        webPolicyReportResults = new List<PolicyReportResult>();

                    webPolicyReportResults.Add(ConvertToWebPolicyReportResult(policyReportResultBL));
                }
            }

            return webPolicyReportResults;
        }
    }

    /// <summary>
    /// Web form of one device row in a summary report. DataMember Order fixes member order in the
    /// serialized output, and the internal setters leave filling to this assembly, here the
    /// converters.
    /// </summary>
    [DataContract]
    public class Device
    {
        [DataMember(Order = 1)]
        public Guid Id { get; internal set; }
        [DataMember(Order = 2)]
        public string Name { get; internal set; }
        [DataMember(Order = 3)]
        public string HostName { get; internal set; }
        [DataMember(Order = 4)]
        public string Model { get; internal set; }
        [DataMember(Order = 5)]
        public string IPAddress { get; internal set; }
        [DataMember(Order = 6)]
        public bool HasCredentials { get; internal set; }

        [DataMember(Order = 7)]
        public LSCredentialStatus CredentialStatus { get; internal set; }
        [DataMember(Order = 8)]
        public LSSupportedStatus DeviceSupportedStatus { get; internal set; }
        [DataMember(Order = 9)]
        public bool IsLicensed { get; internal set; }
        [DataMember(Order = 10)]
        public bool IsAuthorized { get; internal set; }
        [DataMember(Order = 11)]
        public ConnectivityStatus ConnectivityStatus { get; internal set; }
        [DataMember(Order = 12)]
        public LSSupportedStatus ModelIsSupported { get; internal set; }
        [DataMember(Order = 13)]
        public LSSupportedStatus NetworkModelIsSupported { get; internal set; }
        [DataMember(Order = 14)]
        public LSSupportedStatus FirmwareIsSupported { get; internal set; }
        [DataMember(Order = 15)]
        public LSSupportedStatus NetworkFirmwareIsSupported { get; internal set; }
        [DataMember(Order = 16)]
        public UIDeviceStatus DeviceStatus { get; internal set; }
        [DataMember(Order = 17)]
        public UIDeviceStatusExtended DeviceStatusExtended { get; internal set; }
        [DataMember(Order = 18)]
        public DateTime LastAssessed { get; internal set; }
        [DataMember(Order = 19)]
        public UIAssessmentStatus AssessmentStatus { get; internal set; }
        [DataMember(Order = 20)]
        public int NumberRecommendations { get; internal set; }
        [DataMember(Order = 21)]
        public DateTime LastChangedDate { get; internal set; }
        /// <summary>
        /// Serialized last although the converter assigns it earlier, because Order, not assignment
        /// order, decides the position.
        /// </summary>
        [DataMember(Order = 22)]
        public bool IsNewDevice { get; internal set; }
    }

    /// <summary>
    /// Endpoints for retrieving reports on device devices.
    /// </summary>
    [RequirePermission(PermissionsType.UserRead)]
    public class DeviceReportsController : ApiController
    {
        #region Fields

        /// <summary>
        /// The raised thread pool minimum is capped at ProcessorCount times this value, which is
        /// 160 on an 8-core machine.
        /// </summary>
        private const int minThreadCountMultiplier = 20;
        /// <summary>
        /// Worker minimum read before the export, so it can be set back once all slices finish.
        /// </summary>
        private int minThreadCountToRestore;
        /// <summary>
        /// I/O completion minimum read together with the worker minimum; every SetMinThreads call
        /// passes it back unchanged.
        /// </summary>
        private int minIOThreads;
        /// <summary>
        /// Number of slices queued by the last Resolve call, and the count handed to
        /// ThreadStateInfo.
        /// </summary>
        private int totalNumThreadsQueued;
        /// <summary>
        /// Passed as callback state to every queued generator of one export and created anew on
        /// each Resolve call.
        /// </summary>
        private ThreadStateInfo threadStateInfo;
        /// <summary>
        /// Injected through the constructor; supplies every report and the executive summary PDF.
        /// </summary>
        private readonly IDeviceReportManager DeviceReportManager;

        #endregion

        #region Public Interface

        public DeviceReportsController(IDeviceReportManager deviceReportManager)
        {
            DeviceReportManager = deviceReportManager;
        }

        /// <summary>
        /// Returns the summary report as JSON, fetched by group and report type and converted
        /// without any sorting.
        /// </summary>
        [PublicApi]
        [HttpPost]
        [Route("api/v1/retrieveSummaryReports")]
        public DeviceSummaryReportsResult Post(DeviceSummaryReport deviceReport)
        {
            // Guards only the body; a missing ReportType still throws at .Value below.
            Guard.ArgumentNotNull(deviceReport, "deviceReport");

            LocksmithBusinessLogic.ReportMgmt.DeviceSummaryReportsResult deviceSummaryReportResult = DeviceReportManager.GetDeviceSummaryReports(
                    deviceReport.groupId, deviceReport.ReportType.Value);

            return DeviceReportExtension.ConvertToWebDeviceReportResult(deviceSummaryReportResult);
        }

        /// <summary>
        /// FromDate and ToDate are passed to the manager as received, with no check here on their
        /// order.
        /// </summary>
        [PublicApi]
        [HttpPost]
        [Route("api/v1/retrieveDetailedReports")]
        public DeviceDetailsReportsResult RetrieveDetailedReports(DeviceDetailsReport deviceDetailsReport)
        {
            Guard.ArgumentNotNull(deviceDetailsReport, "deviceDetailsReport");

            LocksmithBusinessLogic.ReportMgmt.DeviceDetailsReportsResult deviceDetailsReportsResult = DeviceReportManager.GetDeviceDetailsReports(
                        deviceDetailsReport.deviceId,
                        deviceDetailsReport.ReportType.Value,
                        deviceDetailsReport.FromDate,
                        deviceDetailsReport.ToDate);

            // Throws through the converter's guard if the manager returns null.
            return DeviceReportExtension.ConvertToWebDetailsReportResult(deviceDetailsReportsResult);
        }

        /// <summary>
        /// Exports the same summary data as Post, but sorted, split into slices, rendered per slice
        /// and merged into one PDF attachment.
        /// </summary>
        [HttpPost]
        [Route("api/v1/exportSummaryReportsAsPdf")]
        [PublicApi]
        public HttpResponseMessage GeneratePDFReports(DeviceSummaryReport deviceReport)
        {
            Guard.ArgumentNotNull(deviceReport, "deviceReport");
            // The request locale is passed to every slice's generator.
            string locale = Utility.GetLocaleFromWebRequest(Request);
            var fileName = string.Empty;

            LocksmithBusinessLogic.ReportMgmt.DeviceSummaryReportsResult deviceSummaryReportResult = DeviceReportManager.GetDeviceSummaryReports(
                    deviceReport.groupId, deviceReport.ReportType.Value);

            // Never null, since the converter throws on a null manager result; Devices, however,
            // may be null.
            DeviceSummaryReportsResult webDeviceResults = DeviceReportExtension.ConvertToWebDeviceReportResult(deviceSummaryReportResult);
            //Get group from groupid
            var groupController = new GroupsController(new LocksmithBusinessLogic.GroupMgmt.GroupManager());
            // Loads every group through a new GroupsController with its own GroupManager, not
            // through the injected manager, only to read one group's name.
            var groups = groupController.Get();
            var group = groups.Where(g => g.Id == deviceReport.groupId).ToList();
            // The first match is used; if no group has this id, indexing the empty list throws
            // ArgumentOutOfRangeException and no PDF is produced.
            string groupName = group[0].Name;

            // Sorting is skipped when there are no devices; the slicer still produces one empty
            // slice, so a PDF is still rendered.
            if(webDeviceResults != null && webDeviceResults.Devices != null && webDeviceResults.Devices.Count > 0)
            {
                switch (webDeviceResults.ReportType)
                {
                    case ReportType.DevicesNotAssessedSummary:
                        //Sort by IP
                        webDeviceResults.Devices = webDeviceResults.Devices.OrderBy(o => o.IPAddress).ToList();
                        break;
                    // These two types list devices from the highest AssessmentStatus value down;
                    // any other type, such as DevicesRemediatedSummary, keeps the manager's order.
                    case ReportType.DevicesAssessedSummary:
                    case ReportType.DevicesRecommendationsSummary:
                        //Sort by AssessmentStatus
                        webDeviceResults.Devices = webDeviceResults.Devices.OrderByDescending(o => o.AssessmentStatus).ToList();
                        break;
                }
            }
            // Set by the slicer to the full device count, so every generator receives the overall
            // total, not its slice's size.
            int totalDevices = 0;
            // Slices come back in device order, and Resolve returns the same list with each
            // entry's memoryStream read afterwards.
            List<DeviceSummaryReportsResultWithMemoryStream> reportsResultWithMemoryStream =   
                ConvertDeviceReportsResultsInChunk(webDeviceResults,out totalDevices);
            //create list of memory stream

            var memoryStreamList = Resolve(reportsResultWithMemoryStream,groupName,totalDevices,locale);
            // Copies the streams by index, so slice order becomes page order; an entry whose
            // stream is still null leaves a null slot that ConcatPdf drops.
            var memorystreamArray = new MemoryStream[memoryStreamList.Count()];

            for (int itr = 0; itr <memoryStreamList.Count(); itr++)
            {
                if (memoryStreamList[itr].memoryStream != null)
                {
                    memorystreamArray[itr] = memoryStreamList[itr].memoryStream;
                }
            }
            // A report type with no case in GetReportFileName gives an empty file name.
            fileName = GetReportFileName(webDeviceResults.ReportType);
            var concatMemoryStream = ConcatPdf(memorystreamArray);
            // The merged stream becomes the response content.
            return BuildResponseForMemoryStream(concatMemoryStream, fileName);
        }

        /// <summary>
        /// The manager builds the whole executive summary PDF for the group and the current user in
        /// one call; there is no slicing or merging here.
        /// </summary>
        [Route("api/v1/exportExecutiveSummaryReportsAsPdf")]
        [PublicApi]
        [HttpPost]
        public HttpResponseMessage GenerateExecutiveSummaryReportsAsPDF(ExecutiveSummaryReportDetails executiveSummaryReportDetails)
        {
            Guard.ArgumentNotNull(executiveSummaryReportDetails, "executiveSummaryReport");
            // Fixed download name without an extension; the response's content type marks the file
            // as PDF.
            var fileName = "Executive Summary Report";
            MemoryStream memoryStream = DeviceReportManager.RetrieveExecutiveSummaryReportsAsPDF(executiveSummaryReportDetails.groupId, Utility.GetUser());

            return BuildResponseForMemoryStream(memoryStream, fileName);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the four summary report types to download names; any other value returns the empty
        /// string.
        /// </summary>
        private string GetReportFileName(ReportType reportType)
        {
            string fileName = string.Empty;
            switch (reportType)
            {
                case ReportType.DevicesAssessedSummary:
                    {
                        fileName = "Devices Assessed Summary";
                        break;
                    }
                case ReportType.DevicesNotAssessedSummary:
                    {
                        fileName = "Devices Not Assessed Summary";
                        break;
                    }
                case ReportType.DevicesRecommendationsSummary:
                    {
                        fileName = "Devices Recommendations Summary";
                        break;
                    }

                case ReportType.DevicesRemediatedSummary:
                    {
                        fileName = "Devices Remediated Summary";
                        break;
                    }
            }
            return fileName;
        }

        /// <summary>
        /// Wraps the stream in a 200 OK response. The attachment disposition with the given name
        /// makes clients download the file, and application/pdf is set whatever the stream holds.
        /// </summary>
        private HttpResponseMessage BuildResponseForMemoryStream(MemoryStream memoryStream,string fileName)
        {
            HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK);
            result.Content = new StreamContent(memoryStream);
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            result.Content.Headers.ContentDisposition.FileName = fileName;
            result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
            return result;
        }
        //create device summary report result with memory stream List

        private List<DeviceSummaryReportsResultWithMemoryStream> ConvertDeviceReportsResultsInChunk(
            DeviceSummaryReportsResult reportsResult, out int totalDevices)
        {
            // Splits the devices into consecutive slices. devicesCount is the size of the slice
            // being built, including the current index, and skipjump is the number of slices
            // already cut. Example with 1200 devices: slices end at indexes 499, 999 and 1199,
            // giving Skip 0 Take 500, Skip 500 Take 500 and Skip 1000 Take 200.
            int itr = 0;
            int devicesCount = 1;
            int skipjump = 0; 
            // Slices hold 500 devices, raised to 1000 only above 2000 devices. So 2000 devices
            // give four slices of 500, while 2001 give slices of 1000, 1000 and 1.
            int reportSize = 500;
            totalDevices = 0;
            List<DeviceSummaryReportsResultWithMemoryStream> reportsResultsWithMemoryStream =
                new List<DeviceSummaryReportsResultWithMemoryStream>();
            if (reportsResult != null && reportsResult.Devices != null && reportsResult.Devices.Count > 0)
            {
                totalDevices = reportsResult.Devices.Count;
                if (reportsResult.Devices.Count > 2000)
                {
                    reportSize = 1000;
                }
                for (itr = 0; itr < reportsResult.Devices.Count; itr++)
                {
                    // A slice is cut when it reaches reportSize or at the last device, so the
                    // final slice holds the remainder and is never empty.
                    if (devicesCount == reportSize || itr == reportsResult.Devices.Count - 1)
                    {

                        var reportWithMemoryStream = new DeviceSummaryReportsResultWithMemoryStream();
                        var reportResult = new DeviceSummaryReportsResult();
                        // Skipping skipjump*reportSize works because every slice before the
                        // current one holds exactly reportSize devices.
                        reportResult.Devices = reportsResult.Devices.Skip(skipjump*reportSize).Take(devicesCount).ToList();
                        reportResult.ReportDateTime = reportsResult.ReportDateTime;
                        reportResult.ReportType = reportsResult.ReportType;
                        reportWithMemoryStream.ReportsResult = reportResult;
                        // Starts null; if it is still null after rendering, the export leaves that
                        // slice out of the merge.
                        reportWithMemoryStream.memoryStream = null;
                        reportsResultsWithMemoryStream.Add(reportWithMemoryStream);
                        // Reset to 1, not 0, because the next index is counted as the first device
                        // of the new slice.
                        devicesCount = 1;
                        skipjump++;
                    }
                    else
                        devicesCount++;
                }
               
            }
            else
            {
                // With no devices, one slice with an empty list is still produced so an empty
                // report is rendered. This branch reads reportsResult, so it expects a non-null
                // result whose device list is null or empty.
                var reportWithMemoryStream = new DeviceSummaryReportsResultWithMemoryStream();
                var reportResult = new DeviceSummaryReportsResult();
                reportResult.Devices = new List<Device>();
                reportResult.ReportDateTime = reportsResult.ReportDateTime;
                reportResult.ReportType = reportsResult.ReportType;
                reportWithMemoryStream.ReportsResult = reportResult;
                reportWithMemoryStream.memoryStream = null;
                reportsResultsWithMemoryStream.Add(reportWithMemoryStream);
            }
            return reportsResultsWithMemoryStream;
        }

        /// <summary>
        /// Merges PDFs in array order and skips null streams. Each source is opened in Import mode,
        /// which PdfSharpCore requires for copying its pages into another document.
        /// </summary>
        private MemoryStream ConcatPdf(MemoryStream[] memoryStreams)
        {
            var workingMemoryStreams = memoryStreams.Where(ms => ms != null).ToList();

            PdfDocument[] pdfDocuments = new PdfDocument[workingMemoryStreams.Count()];
            for (int itr = 0; itr < workingMemoryStreams.Count(); itr++)
            {
                if (workingMemoryStreams[itr] != null)
                {
                    pdfDocuments[itr] = PdfReader.Open(workingMemoryStreams[itr], PdfDocumentOpenMode.Import);
                }
            }
            // Pages are added stream by stream, so the output keeps stream order and then page
            // order within each stream.
            PdfDocument outPdf = new PdfDocument();
            foreach (var pdfdoc in pdfDocuments)
            {
                foreach (PdfPage p in pdfdoc.Pages)
                {
                    outPdf.AddPage(p);

                }
            }
            MemoryStream concatMemoryStream = new MemoryStream();
            // Passing false leaves the stream open after saving, so the response can still read
            // it.
            outPdf.Save(concatMemoryStream, false);
            return concatMemoryStream;
        }
        /// <summary>
        /// Fixed-arity variant that appends all pages of the three streams in argument order; none
        /// of them may be null.
        /// </summary>
        private MemoryStream ConcatPdf(MemoryStream ms1, MemoryStream ms2, MemoryStream ms3)
        {
            PdfDocument pdfDocument1 = PdfReader.Open(ms1, PdfDocumentOpenMode.Import);
            PdfDocument pdfDocument2 = PdfReader.Open(ms2, PdfDocumentOpenMode.Import);
            PdfDocument pdfDocument3 = PdfReader.Open(ms3, PdfDocumentOpenMode.Import);
            PdfDocument outPdf = new PdfDocument();
            foreach (PdfPage p in pdfDocument1.Pages)
            {
                outPdf.AddPage(p);
            }
            foreach (PdfPage p in pdfDocument2.Pages)
            {
                outPdf.AddPage(p);
            }
            foreach (PdfPage p in pdfDocument3.Pages)
            {
                outPdf.AddPage(p);
            }
            MemoryStream concatMemoryStream = new MemoryStream();
            outPdf.Save(concatMemoryStream, false);
            return concatMemoryStream;
        }

        /// <summary>
        /// Renders each chunk into its own PDF on the thread pool and blocks until every chunk has
        /// finished, so the returned list holds the filled memory streams in the same order as the
        /// input chunks. Only the first queued chunk gets isFirstFile true. isMultipleFiles is
        /// false only when there is a single chunk, so with several chunks every generator,
        /// including the last, is told there are several files. An empty list queues nothing and comes
        /// back unchanged.
        /// </summary>
        private List<DeviceSummaryReportsResultWithMemoryStream> Resolve(List<DeviceSummaryReportsResultWithMemoryStream> reportsResultsWithMemoryStream,
                string groupName, int totalDevices, string locale)
        {
            bool isMultipleFiles = true;
            bool isFirstFile = true;
            if (reportsResultsWithMemoryStream.Count > 0)
            {
                if (reportsResultsWithMemoryStream.Count == 1)
                {
                    isMultipleFiles = false;
                }
                // Handed to ThreadStateInfo as the number of callbacks that WaitForAllThreads
                // waits on.
                totalNumThreadsQueued = reportsResultsWithMemoryStream.Count;
                threadStateInfo = new ThreadStateInfo(totalNumThreadsQueued, false);
                // Saves the current worker and I/O minimums before any change; minIOThreads must
                // be read here because SetMinThreadCount passes it back.
                ThreadPool.GetMinThreads(out minThreadCountToRestore, out minIOThreads);
                // Raises the worker minimum so many slices can start without waiting for the
                // pool's gradual thread injection; small exports leave it unchanged.
                CalculateAndSetMinThreadCount(totalNumThreadsQueued);
                GeneratePDF generator = null;
                foreach (var report in reportsResultsWithMemoryStream)
                {
                    // A new generator per slice, each given its own list entry plus the shared
                    // group name, device total and locale.
                    generator = new GeneratePDF(report, groupName, isFirstFile, isMultipleFiles, totalDevices, locale);
                    // Every slice gets the same threadStateInfo object as callback state.
                    ThreadPool.QueueUserWorkItem(generator.CallbackResolveObject, threadStateInfo);
                    isFirstFile = false;
                }
                // Blocks the request thread until the callbacks finish; the list's streams are
                // read only after this point.
                threadStateInfo.WaitForAllThreads();
                // Restores the saved worker minimum through the same guard, so a saved value below
                // ProcessorCount is not written back and the raised minimum stays in effect.
                SetMinThreadCount(minThreadCountToRestore);
            }
            return reportsResultsWithMemoryStream;
        }
        /// <summary>
        /// Sets the worker minimum to one fifth of the slice count (integer division), capped at
        /// ProcessorCount × 20. On 8 cores, 50 slices give 10, which is set; 12 slices give 2,
        /// below 8, so nothing changes; 1000 slices give 200, capped to 160. Returns whether a new
        /// value was applied.
        /// </summary>
        private bool CalculateAndSetMinThreadCount(int chunkCount)
        {
            //This will throttle the number of threads based on the chunk count.
            int minThreadCountToSet = chunkCount / 5;
            int maxLimit = Environment.ProcessorCount * minThreadCountMultiplier; //maximum number of threads TPL will allow
            if (minThreadCountToSet > maxLimit)
            {
                minThreadCountToSet = maxLimit;
            }
            return SetMinThreadCount(minThreadCountToSet);
        }

        private bool SetMinThreadCount(int minThreadCountToSet)
        {
            bool result = false;
            // Values below the processor count are refused, returning false without touching the
            // pool.
            if (minThreadCountToSet < Environment.ProcessorCount)
            {
                return result;
            }
            // The I/O minimum is always the one saved by Resolve; SetMinThreads returns false when
            // the pool rejects the value, for example one above the current maximum.
            if (ThreadPool.SetMinThreads(minThreadCountToSet, minIOThreads))
            {
                result = true;
            }
            return result;
        }
        #endregion

    }
    /// <summary>
    /// Pairs one slice of a summary report with the PDF stream produced for it; excluded from
    /// coverage measurement.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DeviceSummaryReportsResultWithMemoryStream
    {
        public DeviceSummaryReportsResult ReportsResult { get; internal set; }
        /// <summary>
        /// Created null by the slicer; the export reads it back after rendering and treats null as
        /// no PDF for that slice.
        /// </summary>
        public System.IO.MemoryStream memoryStream { get;internal set; }
    }
}
