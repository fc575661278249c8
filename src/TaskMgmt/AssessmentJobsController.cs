namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Web.Http;

    using global::Common;

    using LocksmithBusinessLogic.TaskMgmt;

    using Microsoft.Practices.Unity.Utility;

    /// <summary>
    /// The AssessmentJobsController class is used to handle the assessment task resource
    /// </summary>
    public class AssessmentJobsController : ApiController
    {
        /// <summary>
        /// The task manager instance
        /// </summary>
        private ITaskManager taskManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssessmentJobsController"/> class.
        /// </summary>
        /// <param name="taskMgr">
        /// An ITaskManager implemetation instance
        /// </param>
        public AssessmentJobsController(ITaskManager taskMgr)
        {
            // Supplied through the constructor by the dependency resolver.
            this.taskManager = taskMgr;
        }

        /// <summary>
        /// Returns an instance of an assessment job
        /// </summary>
        /// <param name="id">
        /// The id of the assessment job.
        /// </param>
        /// <returns>
        /// An instance of the <see cref="AssessmentJob"/>.
        /// </returns>
        [HttpGet]
        [PublicApi]
        [Route("api/v1/assessmentJobs/{id:guid}")]

        public AssessmentJob Get(Guid id)
        {
            // Asks for an assessment job with this id; a null result becomes a null response.
            var scheduledTaskVo = this.taskManager.Get(id, TaskJob.oPEN_ASSESSMENT_JOB);
            return scheduledTaskVo.ToAssessmentJob();
        }

        /// <summary>
        /// Creates a new instance of an assessment job. 
        /// </summary>
        /// <param name="assessmentJob"> The assessment job to be created.
        /// </param>
        /// <returns>
        /// An instance of the created <see cref="AssessmentJob"/>.
        /// </returns>
        [Route("api/v1/assessmentJobs")]
        [PublicApi]
        [HttpPost]
        public AssessmentJob Post(AssessmentJob assessmentJob)
        {
            // Identifiers, status and run dates in the body are ignored; the task manager assigns
            // them.
            Guard.ArgumentNotNull(assessmentJob, "Assessment task");
            var scheduledTaskVo = this.taskManager.Create(assessmentJob.ToScheduledTaskVO(), Utility.GetUser(), Utility.GetClientID());
            return scheduledTaskVo.ToAssessmentJob();
        }

        /// <summary>
        /// Updates an instance of an existing assessment job
        /// </summary>
        /// <param name="id">
        /// The id of the job.
        /// </param>
        /// <param name="assessmentJob">
        /// The assessment job.
        /// </param>
        [Route("api/v1/assessmentJobs/{id:guid}")]
        [HttpPut]
        [PublicApi]
        public void Put(Guid id, AssessmentJob assessmentJob)
        {
            Guard.ArgumentNotNull(assessmentJob, "assessmentJob");
            // The whole schedule, group and policy from the body are sent, unlike the verify
            // update, which sends only the name.
            taskManager.Update(id, assessmentJob.ToScheduledTaskVO(), Utility.GetUser(), Utility.GetClientID());
        }
    }
}
