/*
 * Serves a recommendation score by id at a GET route for callers with Locksmith access. The
 * controller asks the injected score manager for the business-logic score. It copies the seven
 * counts into the web RecommendationsScore through the extension method below, and returns null
 * when the manager finds nothing.
 */
using BusinessObjects;
using LocksmithBusinessLogic;
using IXVEVO.Selbelia.Web.ServiceProxy;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Web.Http;
using Common;
using Microsoft.Practices.Unity.Utility;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.ReportMgmt;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [RequirePermission(global::Common.PermissionsType.LocksmithAccess)]
    public class RecommendationsScoreController : ApiController
    {
        #region Fields
        private readonly IRecommendationsScore recommendationsScoreManager;

        #endregion

        #region c'tors

       public RecommendationsScoreController(IRecommendationsScore recommendationsScoreManager)
        {
            this.recommendationsScoreManager = recommendationsScoreManager;
        }

        #endregion

        #region GET

        /// <summary>
        /// The guid route constraint means an id that is not a GUID never reaches this action.
        /// </summary>
        [HttpGet, Route("api/v1/recommendationsScore/{id:guid}")]
        [PublicApi]
        public RecommendationsScore Get(System.Guid id)
        {
            var recommendationScore = recommendationsScoreManager.GetRecommendationsScore(id);

            // A null score yields a null response body, which avoids calling the conversion on
            // null.
            return recommendationScore==null ? null : recommendationScore.ToWebRecommendationScore();
        }

        #endregion
    }

    public static class RecommendationsScoreExtensions
    {
        /// <summary>
        /// Copies field by field, so a count added to either class must also be added here, or it
        /// stays 0 in the response.
        /// </summary>
        public static RecommendationsScore ToWebRecommendationScore(
            this LocksmithBusinessLogic.ReportMgmt.RecommendationsScore blRecommendationsScore)
        {
            return new RecommendationsScore
            {
                NumPLsHighSeverityWithPass = blRecommendationsScore.NumPLsHighSeverityWithPass,
                NumPLsMediumSeverityWithPass = blRecommendationsScore.NumPLsMediumSeverityWithPass,
                NumPLsLowSeverityWithPass = blRecommendationsScore.NumPLsLowSeverityWithPass,
                NumRecsHighSeverityNoPass = blRecommendationsScore.NumRecsHighSeverityNoPass,
                NumRecsMediumSeverityNoPass = blRecommendationsScore.NumRecsMediumSeverityNoPass,
                NumRecsLowSeverityNoPass = blRecommendationsScore.NumRecsLowSeverityNoPass,
                NumRecsPass = blRecommendationsScore.NumRecsPass
            };
        }
    }
}
