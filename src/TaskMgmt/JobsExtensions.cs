namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System;
    using System.Collections.Generic;

    using BusinessObjects;

    using global::Common;

    /// <summary>
    /// Extension methods for converting from web task api entities to backend model. 
    /// </summary>
    public static class JobsExtensions
    {
        /// <summary>
        /// Converts <see cref="AssessmentJob"/> to <see cref="ScheduledTaskVO"/> 
        /// </summary>
        /// <param name="assessmentTask">
        /// The assessment task.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduledTaskVO"/>.
        /// </returns>
        public static ScheduledTaskVO ToScheduledTaskVO(this AssessmentJob assessmentTask)
        {
            // Only the fields a client may set are copied; id, status and run dates are left for
            // the task manager to fill in.
            return new ScheduledTaskVO()
                {
                    Name = assessmentTask.Name,
                    ScheduleVO = new ScheduleVO() { RepeatCycle = assessmentTask.RepeatCycle, StartTime = assessmentTask.StartTime },
                    QueryFilterDeviceVO =
                        new QueryFilterDeviceVO() { GroupID = assessmentTask.GroupId, PolicyRefVO = new PolicyReferenceVO() { PolicyDBRef = assessmentTask.PolicyId } },
                    TaskJob = assessmentTask.Type,
                    TaskType = TaskType.SCHEDULED_JOB
                };
        }

        /// <summary>
        /// Converts the assessment and remediation web task instance into a scheduled task business logic instance.
        /// </summary>
        /// <param name="assessmentAndRemidiationJob">
        /// The web assessment and remediation task instance.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduledTaskVO"/>.
        /// </returns>
        public static ScheduledTaskVO ToScheduledTaskVO(this AssessmentAndRemediationJob assessmentAndRemidiationJob)
        {
            // Same mapping as the assessment conversion, plus SendEmail.
            return new ScheduledTaskVO()
            {
                Name = assessmentAndRemidiationJob.Name,
                ScheduleVO = new ScheduleVO() { RepeatCycle = assessmentAndRemidiationJob.RepeatCycle, StartTime = assessmentAndRemidiationJob.StartTime },
                QueryFilterDeviceVO =
                    new QueryFilterDeviceVO() { GroupID = assessmentAndRemidiationJob.GroupId, PolicyRefVO = new PolicyReferenceVO() { PolicyDBRef = assessmentAndRemidiationJob.PolicyId } },
                TaskJob = assessmentAndRemidiationJob.Type,
                TaskType = TaskType.SCHEDULED_JOB,
                SendEmail = assessmentAndRemidiationJob.SendEmail
            };
        }

        /// <summary>
        /// Converts <see cref="VerifyJob"/> to a <see cref="ScheduledTaskVO"/> instance.
        /// </summary>
        /// <param name="verifyTaskBase">
        /// The verify task base.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduledTaskVO"/>.
        /// </returns>
        public static ScheduledTaskVO ConvertVerifyJobToScheduledTaskVo(this VerifyJob verifyTaskBase)
        {
            // Verify jobs always run once, starting at the moment of conversion, because
            // VerifyJob.StartTime reads the current local time.
            var scheduledTaskVo = new ScheduledTaskVO()
                {
                    Name = verifyTaskBase.Name,
                    ScheduleVO = new ScheduleVO() { StartTime = verifyTaskBase.StartTime, RepeatCycle = RepeatCycle.ONE_TIME },
                    TaskJob = verifyTaskBase.Type,
                    TaskType = verifyTaskBase.TaskType,
                    QueryFilterDeviceVO = new QueryFilterDeviceVO()
                };

            // Device ids win over the group: when both are sent, the group id and name are
            // dropped.
            if (verifyTaskBase.DeviceIDs != null && verifyTaskBase.DeviceIDs.Count > 0)
            {
                foreach (var deviceid in verifyTaskBase.DeviceIDs)
                {
                    // Keyed by device id, so a repeated id in the request is kept once.
                    scheduledTaskVo.QueryFilterDeviceVO.DeviceIDs[deviceid] = new DBNodeIdenityVO(deviceid);
                }
            }
            else if (verifyTaskBase.GroupId != Guid.Empty)
            {
                // Reached only with a non-empty group id; with neither set the filter stays empty,
                // which the controller rejects before calling this.
                scheduledTaskVo.QueryFilterDeviceVO.GroupID = verifyTaskBase.GroupId;
                scheduledTaskVo.QueryFilterDeviceVO.GroupName = verifyTaskBase.GroupName;
            }

            return scheduledTaskVo;
        }

        /// <summary>
        /// Converts <see cref="VerifyJobUpdateDetails"/> to a <see cref="ScheduledTaskVO"/> instance.
        /// </summary>
        /// <param name="verifyJobDetails">
        /// The verify task update dettails.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduledTaskVO"/>.
        /// </returns>
        public static ScheduledTaskVO ToScheduledTaskVo(this VerifyJobUpdateDetails verifyJobDetails)
        {
            // Only the name and type are carried over, so an update can rename the job and nothing
            // else.
            var scheduledTaskVo = new ScheduledTaskVO()
                {
                    Name = verifyJobDetails.Name,
                    TaskJob = verifyJobDetails.Type
                };
            return scheduledTaskVo;
        }

        /// <summary>
        /// Converts TaskBase object to webapi verify TaskBase object
        /// </summary>
        /// <param name="taskBase">
        /// The task base.
        /// </param>
        /// <returns>
        /// The <see cref="VerifyJob"/>.
        /// </returns>
        public static VerifyJob ConverTaskBaseToVerifyTaskBase(this TaskBaseVO taskBase)
        {
            // Expects ScheduleVO and QueryFilterDeviceVO to be set on the task; either one being
            // null throws here.
            var webVerifyJob = new VerifyJob()
                {
                    JobId = taskBase.ID,
                    ErrorMessage = taskBase.ErrorMessage,
                    Name = taskBase.Name,
                    RepeatCycle = taskBase.ScheduleVO.RepeatCycle,
                    LastRunDate = taskBase.LastRunDate,
                    NextRunDate = taskBase.NextRunDate
                };
            webVerifyJob.DeviceIDs = new System.Collections.Generic.List<Guid>();

                // Only device ids come back; the group id and name of a group-based job are not
                // copied.
                foreach (var deviceIdentiy in taskBase.QueryFilterDeviceVO.DeviceIDs)
                {
                    webVerifyJob.DeviceIDs.Add(deviceIdentiy.Key);
                }

            webVerifyJob.Status = taskBase.Status.ToString();

            return webVerifyJob;
        }

        /// <summary>
        /// Converts <see cref="ScheduledTaskVO"/> business entity instance into presentation object for sending to the client.
        /// </summary>
        /// <param name="scheduledTaskVO">
        /// The scheduled task vo.
        /// </param>
        /// <returns>
        /// The  <see cref="AssessmentJob"/>.
        /// </returns>
        public static AssessmentJob ToAssessmentJob(this ScheduledTaskVO scheduledTaskVO)
        {
            // A null task gives a null result rather than an exception, so callers must handle a
            // missing job.
            AssessmentJob assessmentJob = null;
            if (scheduledTaskVO != null)
            {
                // Assumes QueryFilterDeviceVO, its PolicyRefVO and ScheduleVO are all present on a
                // non-null task.
                assessmentJob = new AssessmentJob()
                {
                    JobId = scheduledTaskVO.ID,
                    Name = scheduledTaskVO.Name,
                    GroupId = scheduledTaskVO.QueryFilterDeviceVO.GroupID,
                    GroupName = scheduledTaskVO.QueryFilterDeviceVO.GroupName,
                    PolicyId = scheduledTaskVO.QueryFilterDeviceVO.PolicyRefVO.PolicyDBRef,
                    PolicyName = scheduledTaskVO.QueryFilterDeviceVO.PolicyRefVO.PolicyName,
                    RepeatCycle = scheduledTaskVO.ScheduleVO.RepeatCycle,
                    StartTime = scheduledTaskVO.ScheduleVO.StartTime,
                    Status = scheduledTaskVO.Status.ToString(),
                    StatusDetail = scheduledTaskVO.ErrorMessage,
                    LastRunDate = scheduledTaskVO.LastRunDate,
                    NextRunDate = scheduledTaskVO.NextRunDate
                };
            }

            return assessmentJob;
        }

        /// <summary>
        /// Converts a <see cref="ScheduledTaskVO"/> business entity into a <see cref="AssessmentAndRemediationJob"/> presentation object.
        /// </summary>
        /// <param name="scheduledTaskVO">
        /// The scheduled task vo.
        /// </param>
        /// <returns>
        /// The  <see cref="AssessmentAndRemediationJob"/>.
        /// </returns>
        public static AssessmentAndRemediationJob ToAssessmentAndRemediationJob(this ScheduledTaskVO scheduledTaskVO)
        {
            // Null in gives null out, the same as ToAssessmentJob.
            AssessmentAndRemediationJob assessmentAndRemediationJob = null;
            if (scheduledTaskVO != null)
            {
                assessmentAndRemediationJob = new AssessmentAndRemediationJob()
                {
                    JobId = scheduledTaskVO.ID,
                    Name = scheduledTaskVO.Name,
                    GroupId = scheduledTaskVO.QueryFilterDeviceVO.GroupID,
                    GroupName = scheduledTaskVO.QueryFilterDeviceVO.GroupName,
                    PolicyId = scheduledTaskVO.QueryFilterDeviceVO.PolicyRefVO.PolicyDBRef,
                    PolicyName = scheduledTaskVO.QueryFilterDeviceVO.PolicyRefVO.PolicyName,
                    RepeatCycle = scheduledTaskVO.ScheduleVO.RepeatCycle,
                    StartTime = scheduledTaskVO.ScheduleVO.StartTime,
                    Status = scheduledTaskVO.Status.ToString(),
                    StatusDetail = scheduledTaskVO.ErrorMessage,
                    LastRunDate = scheduledTaskVO.LastRunDate,
                    NextRunDate = scheduledTaskVO.NextRunDate,
                    SendEmail = scheduledTaskVO.SendEmail
                };
            }

            return assessmentAndRemediationJob;
        }

        /// <summary>
        /// Converts <see cref="TaskBaseVO"/> business entity object into presentation object for sending to a client.
        /// </summary>
        /// <param name="taskBase">
        /// The task base.
        /// </param>
        /// <returns>
        /// The <see cref="Job"/>.
        /// </returns>
        public static Job ToWebJob(this TaskBaseVO taskBase)
        {
            // Unlike the other conversions this one tolerates a missing filter or policy
            // reference, returning empty names instead; ScheduleVO must still be present.
            Job job = new Job()
                {
                    Id = taskBase.ID,
                    StatusDetail = taskBase.ErrorMessage,
                    Name = taskBase.Name,
                    RepeatCycle = taskBase.ScheduleVO.RepeatCycle,
                    Type = taskBase.TaskJob,
                    SendEmail = taskBase.SendEmail
                };
            // An empty string is sent instead of null so the client always gets a string value.
            if (taskBase.QueryFilterDeviceVO != null && !string.IsNullOrEmpty(taskBase.QueryFilterDeviceVO.GroupName))
            {
                job.GroupName = taskBase.QueryFilterDeviceVO.GroupName;
            }
            else
            {
                job.GroupName = string.Empty;
            }

            if (taskBase.QueryFilterDeviceVO != null && taskBase.QueryFilterDeviceVO.PolicyRefVO != null && !string.IsNullOrEmpty(taskBase.QueryFilterDeviceVO.PolicyRefVO.PolicyName))
            {
                job.PolicyName = taskBase.QueryFilterDeviceVO.PolicyRefVO.PolicyName;
            }
            else
            {
                job.PolicyName = string.Empty;
            }
            
            job.LastRunDate = taskBase.LastRunDate;
            job.NextRunDate = taskBase.NextRunDate;
            job.Status = taskBase.Status.ToString();

            return job;
        }

        /// <summary>
        /// Converts a business logic <see cref="LocksmithBusinessLogic.TaskMgmt.TaskActionResult"/> entity instance into a web job action result instance.
        /// </summary>
        /// <param name="taskActionResult">
        /// The task action result.
        /// </param>
        /// <returns>
        /// The <see cref="JobActionResult"/>.
        /// </returns>
        public static JobActionResult ToWebJobActionResult(this LocksmithBusinessLogic.TaskMgmt.TaskActionResult taskActionResult)
        {
            return new JobActionResult()
                {
                     Status = taskActionResult.Status,
                     Reason = taskActionResult.Reason
                };
        }

        /// <summary>
        /// Converts a web <see cref="Job"/> instance into a backend <see cref="ScheduledTaskVO"/> instance.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduledTaskVO"/>.
        /// </returns>
        public static ScheduledTaskVO ToScheduledTaskVO(this Job job)
        {
            // Only the name is carried over.
            return new ScheduledTaskVO()
                       {
                           Name = job.Name
                       };
        }
    }
}
