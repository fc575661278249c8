// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;

namespace LocksmithBusinessLogic.ReportMgmt
{
    public interface IRecommendationsScore
    {
        RecommendationsScore GetRecommendationsScore(Guid id);
    }
}
