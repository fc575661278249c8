/*
 * Lists, deletes, reruns and renames scheduled jobs of any type. Get maps every task from the
 * injected task manager to the Job summary shape. Rerun and Put also go through the task manager,
 * while Delete goes to a LocksmithServiceClient opened for the call and disposed after it.
 */
namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Web.Http;

    using BO = BusinessObjects;
    using global::Common;

    using Microsoft.Practices.Unity.Utility;
    using IXVEVO.Selbelia.Web.ServiceProxy;

    public class JobsController : ApiController
    {
        private readonly LocksmithBusinessLogic.TaskMgmt.ITaskManager taskManager;

        public JobsController(LocksmithBusinessLogic.TaskMgmt.ITaskManager taskMgr)
        {
            taskManager = taskMgr;
        }

        [HttpGet]
        [PublicApi]
        [Route("api/v1/jobs")]
        public IEnumerable<Job> Get()
        {
            List<BO.TaskBaseVO> backendJobs = taskManager.Get();

            List<Job> jobs = (from task in backendJobs
                                 select task.ToWebJob()).ToList();            

            // The list is already fully built, so AsQueryable only wraps it in memory; no query
            // reaches the backend.
            return jobs.AsQueryable();
        }

        [PublicApi]        
        [Route("api/v1/jobs")]
        [HttpDelete]
        public void Delete(List<Guid> jobIds)
        {
            // A null body fails the guard, while an empty list is accepted and skips the service
            // call entirely.
            Guard.ArgumentNotNull(jobIds, "jobIds");
            
            if (jobIds.Count > 0)
            {
                using (LocksmithServiceClient client = new LocksmithServiceClient())
                {
                    client.DeleteJobs(jobIds);
                }
            }            
        }

        [PublicApi]
        [Route("api/v1/jobs/{id:guid}/rerun")]
        [HttpPost]
        public JobActionResult Rerun(Guid id)
        {
            var taskManagerResult = this.taskManager.Rerun(id);
            // The task manager's rerun outcome is mapped to the web result type and returned to
            // the caller.
            return (taskManagerResult.ToWebJobActionResult());
        }

        [Route("api/v1/jobs/{id:guid}")]
        [PublicApi]
        [HttpPut]
        public void Put(Guid id, Job job)
        {
            Guard.ArgumentNotNull(job, "job");
            // Only Name is read from the body; any other Job fields the client sends are ignored.
            this.taskManager.Rename(id, job.Name);
        }
    }
}
