// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;

namespace LocksmithBusinessLogic.ReportMgmt
{
    public class RecommendationsScoreManager : IRecommendationsScore
    {
        public RecommendationsScore GetRecommendationsScore(Guid id)
        {
            throw new NotImplementedException();
        }
    }
}
