/*
 * Exposes the policy-items-assessed report as a POST endpoint for callers with Locksmith access.
 * The filter's group id goes to the injected report manager, and its result is converted to the
 * web PolicyItems shape.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Description;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.ReportMgmt;
using Microsoft.Practices.Unity.Utility;
using RecommendationState = Common.RecommendationState;
using ReportType = Common.ReportType;
using SeverityType = Common.SeverityType;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [RequirePermission(global::Common.PermissionsType.LocksmithAccess)]
    public class PolicyItemsAssessedReportsController : ApiController
    {
        #region Fields

        private readonly IDeviceReportManager DeviceReportManager;

        #endregion

        #region c'tors

        public PolicyItemsAssessedReportsController( IDeviceReportManager deviceReportManager)
        {
            DeviceReportManager = deviceReportManager;
        }

        #endregion

        #region POST

        [Route("api/v1/policyItemsAssessedReports")]
        [HttpPost]
        [PublicApi]
        public List<PolicyItems> Post(PolicyItemsAssessedFilter policyItemsAssessedFilter)
        {
            // A missing body makes this throw before the manager is called.
            Guard.ArgumentNotNull(policyItemsAssessedFilter, "policyItemsAssessedFilter");
            var policyItems = DeviceReportManager.GetPolicyItemsAssessed(policyItemsAssessedFilter.groupId);

            // The manager's result goes straight to the conversion, with no null check in this
            // action.
            return policyItems.ConvertToWebPolicyItems();

        }

        #endregion
    }
}
