/*
 * Exposes assessment-and-remediation jobs over HTTP and delegates storage to the injected task
 * manager. Get loads the scheduled task by ID as an ARJob and maps it to the web shape. Post first
 * asks the service client for license details and refuses to create a job when there is no
 * license. Otherwise it creates the task for the current user and client and returns the stored
 * result, so server-filled fields such as JobId come back to the caller. Put updates an existing
 * task without the license check. AssessmentAndRemediationJob is both request and response, and
 * its internal setters mark the values that only the server fills.
 */
namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using System.Web.Http;
    using global::Common;


    using Microsoft.Practices.Unity.Utility;

    using BO = BusinessObjects;

    using IXVEVO.Selbelia.Web.LicenseMgmt;
    using IXVEVO.Selbelia.Web.ServiceProxy;

    public class AssessmentAndRemediationJobsController : ApiController
    {
        private LocksmithBusinessLogic.TaskMgmt.ITaskManager taskManager;

        public AssessmentAndRemediationJobsController(LocksmithBusinessLogic.TaskMgmt.ITaskManager taskMgr)
        {
            taskManager = taskMgr;
        }

        [PublicApi]
        [Route("api/v1/assessmentAndRemediationJobs/{id:guid}")]
        [HttpGet]
        public AssessmentAndRemediationJob Get(Guid id)
        {
            // The ARJob kind is passed so the task manager returns this job type for the given ID.
            BO.ScheduledTaskVO backendJob = taskManager.Get(id, TaskJob.ARJob);
            return backendJob.ToAssessmentAndRemediationJob();
        }

        [Route("api/v1/assessmentAndRemediationJobs")]
        [HttpPost]
        [PublicApi]
        public AssessmentAndRemediationJob Post(AssessmentAndRemediationJob assessmentAndRemediationJob)
        {
            Guard.ArgumentNotNull(assessmentAndRemediationJob, "assessmentAndRemediationJob");
            LicenseDetails licenseDetails = null;
            // The client is disposed as soon as the license details are read, before any task work
            // starts.
            using (var client = new LocksmithServiceClient())
            {
                licenseDetails = client.GetLicenseDetails();
            }

            // Only NoLicense blocks creation; any other license type proceeds, and the exception
            // goes to the caller.
            if (licenseDetails.LicenseType == LicenseType.NoLicense)
            {
                throw new UnauthorizedAccessException("Doesn't have license to create Assessment and Remediation Job.");
            }
            else
            {
                // The returned object comes from the created task rather than from the request, so
                // the ID, names and schedule fields reflect what was stored.
                BO.ScheduledTaskVO backendJob = this.taskManager.Create(assessmentAndRemediationJob.ToScheduledTaskVO(), Utility.GetUser(), Utility.GetClientID());
                return backendJob.ToAssessmentAndRemediationJob();
            }
        }

        [Route("api/v1/assessmentAndRemediationJobs/{id:guid}")]
        [HttpPut]
        [PublicApi]
        public void Put(Guid id, AssessmentAndRemediationJob assessmentAndRemediationJob)
        {
            Guard.ArgumentNotNull(assessmentAndRemediationJob, "assessmentAndRemediationJob");
            // The ID comes from the route; the body goes through the same ToScheduledTaskVO
            // conversion as Post.
            this.taskManager.Update(id, assessmentAndRemediationJob.ToScheduledTaskVO(), Utility.GetUser(), Utility.GetClientID());
        }
    }

    [DataContract]
    public class AssessmentAndRemediationJob
    {
        /// <summary>
        /// Clients cannot choose the ID; it is set when mapping from the stored task.
        /// </summary>
        [DataMember]
        public Guid JobId { get; internal set; }

        /// <summary>
        /// Name is required, holds at most 80 characters and may not contain &lt; &gt; { } " ' \ or
        /// /.
        /// </summary>
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [StringLength(80)]
        [DataMember]
        [Required]
        public string Name { get; set; }

        [DataMember]
        public Guid GroupId { get; set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string GroupName { get; internal set; }

        [DataMember]
        public Guid PolicyId { get; set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string PolicyName { get; internal set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public RepeatCycle RepeatCycle { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string Status { get; internal set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string StatusDetail { get; internal set; }

        /// <summary>
        /// LastRunDate, NextRunDate, Status and StatusDetail are server-filled run state; clients
        /// cannot set them.
        /// </summary>
        [DataMember]
        public DateTime LastRunDate { get; internal set; }

        [DataMember]
        public DateTime NextRunDate { get; internal set; }

        [DataMember]
        public bool SendEmail { get; set; }

        /// <summary>
        /// Type has no setter and always returns ARJob, so a client cannot change the job kind.
        /// </summary>
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public TaskJob Type
        {
            get
            {
                return TaskJob.ARJob;
            }
        }
    }
}
