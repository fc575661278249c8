// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.TaskMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;
using Common;

namespace LocksmithBusinessLogic.TaskMgmt
{
    /// <summary>
    /// Jobs (discovery, assessment, verify, assessment and remediation); they are deleted through
    /// the Locksmith service (DeleteTasks).
    /// </summary>
    public interface ITaskManager
    {
        List<TaskBaseVO> Get();

        ScheduledTaskVO Get(Guid id, TaskJob jobKind);

        ScheduledTaskVO Create(ScheduledTaskVO task, string user, string clientId);

        void Update(Guid id, ScheduledTaskVO task, string user, string clientId);

        void Rename(Guid id, string name);

        TaskActionResult Rerun(Guid id);
    }
}
