// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using Common;

namespace LocksmithBusinessLogic.ReportMgmt
{
    /// <summary>
    /// The recommendations score of a group: open recommendations per risk of the failed devices and
    /// the devices that pass. No item results are stored, so the passed policy items count none.
    /// </summary>
    public class RecommendationsScoreManager : IRecommendationsScore
    {
        public RecommendationsScore GetRecommendationsScore(Guid id)
        {
            return Score(DeviceReportManager.GroupDevices(id));
        }

        internal static RecommendationsScore Score(List<DeviceVO> devices)
        {
            Func<UIAssessmentStatus, int> open = s => devices.Where(d => d.UIAssessmentStatus == s).Sum(d => d.NumberRecommendations);
            return new RecommendationsScore
            {
                NumRecsHighSeverityNoPass = open(UIAssessmentStatus.HighRiskFail),
                NumRecsMediumSeverityNoPass = open(UIAssessmentStatus.MediumRiskFail),
                NumRecsLowSeverityNoPass = open(UIAssessmentStatus.LowRiskFail),
                NumRecsPass = devices.Count(d => d.UIAssessmentStatus == UIAssessmentStatus.Passed)
            };
        }
    }
}
