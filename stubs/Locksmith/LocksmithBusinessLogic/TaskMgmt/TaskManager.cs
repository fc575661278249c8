// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.TaskMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;
using Common;

namespace LocksmithBusinessLogic.TaskMgmt
{
    public class TaskManager : ITaskManager
    {
        public List<TaskBaseVO> Get()
        {
            throw new NotImplementedException();
        }

        public ScheduledTaskVO Get(Guid id, TaskJob jobKind)
        {
            throw new NotImplementedException();
        }

        public ScheduledTaskVO Create(ScheduledTaskVO task, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public void Update(Guid id, ScheduledTaskVO task, string user, string clientId)
        {
            throw new NotImplementedException();
        }

        public void Rename(Guid id, string name)
        {
            throw new NotImplementedException();
        }

        public TaskActionResult Rerun(Guid id)
        {
            throw new NotImplementedException();
        }
    }
}
