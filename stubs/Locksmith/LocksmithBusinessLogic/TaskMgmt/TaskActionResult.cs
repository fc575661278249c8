// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.TaskMgmt), written from its callers in src/.
using Common;

namespace LocksmithBusinessLogic.TaskMgmt
{
    public class TaskActionResult
    {
        public Status Status { get; set; }
        public JobRerunFailureReason Reason { get; set; }
    }
}
