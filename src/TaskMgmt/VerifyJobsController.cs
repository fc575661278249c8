namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Web.Http;

    using LocksmithBusinessLogic.TaskMgmt;

    using Microsoft.Practices.Unity.Utility;

    /// <summary>
    /// Verify Jobs Controller 
    /// </summary>
    public class VerifyJobsController : ApiController
    {
        /// <summary>
        /// Supplied through the constructor by the dependency resolver.
        /// </summary>
        private ITaskManager taskManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyJobsController" /> class. 
        /// </summary>
        /// <param name="taskMgr">
        /// The task mgr.
        /// </param>
        public VerifyJobsController(ITaskManager taskMgr)
        {
            this.taskManager = taskMgr;
        }

        /// <summary>
        /// Creates and schedules an instance of a verify device job. 
        /// </summary>
        /// <param name="verifyJob">
        /// The verify job tp create.
        /// </param>
        /// <returns>
        /// The <see cref="VerifyJob"/>.
        /// </returns>
        [HttpPost]
        [Route("api/v1/verifyJobs")]
        [PublicApi]
        public VerifyJob Post(VerifyJob verifyJob)
        {
            // A job must target something: at least one device id or a non-empty group id.
            Guard.ArgumentNotNull(verifyJob, "verifyJob");
            if ((verifyJob.DeviceIDs == null || verifyJob.DeviceIDs.Count == 0) && verifyJob.GroupId == Guid.Empty)
            {
                // No message is given, so the client sees only a generic argument error.
                throw new ArgumentException();
            }

            // The user and client id come from the request's claims; GetUser throws when no
            // subject claim is present.
            var verifyTask = this.taskManager.Create(verifyJob.ConvertVerifyJobToScheduledTaskVo(), Utility.GetUser(), Utility.GetClientID());

            return verifyTask.ConverTaskBaseToVerifyTaskBase();
        }

        /// <summary>
        /// Updates the details of a specific verify job instance for job.
        /// </summary>
        /// <param name="id">
        /// The id of the scan job.
        /// </param> 
        /// <param name="verifyJobDetails">
        /// The verify job.
        /// </param>
        [PublicApi]
        [Route("api/v1/verifyJobs/{id:guid}")]
        [HttpPut]
        public void Put(Guid id, VerifyJobUpdateDetails verifyJobDetails)
        {
            Guard.ArgumentNotNull(verifyJobDetails, "verifyJobDetails");

            // The id selects the job; only the name from the body is applied.
            this.taskManager.Update(id, verifyJobDetails.ToScheduledTaskVo(), Utility.GetUser(), Utility.GetClientID());
        }

        /// <summary>
        /// Returns an instance of a verify job
        /// </summary>
        /// <param name="id">
        /// The id of the scan job.
        /// </param>
        /// <returns>
        /// The <see cref="VerifyJob"/>.
        /// </returns>
        [PublicApi]
        [Route("api/v1/verifyJobs/{id:guid}")]
        [HttpGet]
        public VerifyJob Get(Guid id)
        {
            // The job kind is passed so that the task manager looks up a verify job.
            var verifyTask = this.taskManager.Get(id, global::Common.TaskJob.oPEN_VERIFY_JOB);

            return verifyTask.ConverTaskBaseToVerifyTaskBase();
        }
    }
}
