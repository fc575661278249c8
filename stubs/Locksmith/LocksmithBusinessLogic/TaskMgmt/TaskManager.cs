// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.TaskMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using Common;
using Common.AuditLogging;
using LocksmithCore;

namespace LocksmithBusinessLogic.TaskMgmt
{
    /// <summary>
    /// Jobs in Store.Tasks. Nothing commands a printer: each due time of a job's schedule and each
    /// rerun is recorded as a run, shown "Running" for <see cref="RunTime"/> and then "Completed".
    /// </summary>
    public class TaskManager : ITaskManager
    {
        private static readonly TimeSpan RunTime = TimeSpan.FromMinutes(1);

        public List<TaskBaseVO> Get()
        {
            lock (Store.Sync)
            {
                var now = DateTime.Now;
                return Store.Tasks.Values.Select(t => Refresh(t, now)).ToList<TaskBaseVO>();
            }
        }

        public ScheduledTaskVO Get(Guid id, TaskJob jobKind)
        {
            lock (Store.Sync)
            {
                return Refresh(Find(id, jobKind), DateTime.Now);
            }
        }

        public ScheduledTaskVO Create(ScheduledTaskVO task, string user, string clientId)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            lock (Store.Sync)
            {
                Check(task);
                task.ID = Guid.NewGuid();
                task.Status = "Scheduled";
                Store.Tasks[task.ID] = task;
                Refresh(task, DateTime.Now);
            }

            BizLogicMgr.AuditLog.Info("Job created: " + task.Name, user, clientId, AuditLoggingOutcome.Success);
            return task;
        }

        /// <summary>
        /// Discovery and verify jobs take only the name; the others their name, schedule, group,
        /// policy and e-mail flag.
        /// </summary>
        public void Update(Guid id, ScheduledTaskVO task, string user, string clientId)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            lock (Store.Sync)
            {
                var stored = Find(id, task.TaskJob);
                if (stored.TaskJob == TaskJob.Discovery || stored.TaskJob == TaskJob.oPEN_VERIFY_JOB)
                {
                    CheckName(task.Name);
                }
                else
                {
                    Check(task);
                    stored.ScheduleVO = task.ScheduleVO;
                    stored.QueryFilterDeviceVO = task.QueryFilterDeviceVO;
                    stored.SendEmail = task.SendEmail;
                }

                stored.Name = task.Name;
                Refresh(stored, DateTime.Now);
            }

            BizLogicMgr.AuditLog.Info("Job updated: " + task.Name, user, clientId, AuditLoggingOutcome.Success);
        }

        public void Rename(Guid id, string name)
        {
            CheckName(name);
            lock (Store.Sync)
            {
                Find(id, null).Name = name;
            }
        }

        public TaskActionResult Rerun(Guid id)
        {
            lock (Store.Sync)
            {
                ScheduledTaskVO task;
                if (!Store.Tasks.TryGetValue(id, out task))
                {
                    return new TaskActionResult { Status = Status.Failure, Reason = JobRerunFailureReason.NotFound };
                }

                var now = DateTime.Now;
                if (Refresh(task, now).Status == "Running")
                {
                    return new TaskActionResult { Status = Status.Failure, Reason = JobRerunFailureReason.AlreadyRunning };
                }

                task.LastRunDate = now;
                Refresh(task, now);
                return new TaskActionResult { Status = Status.Success, Reason = JobRerunFailureReason.None };
            }
        }

        private static ScheduledTaskVO Find(Guid id, TaskJob? jobKind)
        {
            ScheduledTaskVO task;
            if (!Store.Tasks.TryGetValue(id, out task) || (jobKind.HasValue && task.TaskJob != jobKind.Value))
            {
                throw new ExceptionNotFound("No " + (jobKind.HasValue ? jobKind + " " : string.Empty) + "job with id " + id);
            }

            return task;
        }

        private static void CheckName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("A job needs a name.");
            }
        }

        /// <summary>
        /// Checks a new or changed assessment, assessment-and-remediation or verify job and fills in
        /// the names of its group and policy.
        /// </summary>
        private static void Check(ScheduledTaskVO task)
        {
            CheckName(task.Name);
            var schedule = task.ScheduleVO;
            var filter = task.QueryFilterDeviceVO;
            if (task.TaskJob != TaskJob.oPEN_ASSESSMENT_JOB && task.TaskJob != TaskJob.ARJob && task.TaskJob != TaskJob.oPEN_VERIFY_JOB)
            {
                throw new ArgumentException("Not a job kind that can be created here: " + task.TaskJob);
            }

            if (schedule == null || schedule.StartTime == default(DateTime) || !Enum.IsDefined(typeof(RepeatCycle), schedule.RepeatCycle))
            {
                throw new ArgumentException("The schedule needs a start time and a known repeat cycle.");
            }

            if (schedule.StartTime.Kind == DateTimeKind.Utc)
            {
                schedule.StartTime = schedule.StartTime.ToLocalTime();
            }

            if (filter == null)
            {
                throw new ArgumentException("A job needs devices or a group.");
            }

            if (task.TaskJob == TaskJob.oPEN_VERIFY_JOB && filter.DeviceIDs.Count > 0)
            {
                DeviceMgmt.DeviceManager.Find(filter.DeviceIDs.Keys.ToList());
                return;
            }

            filter.GroupName = Known(Store.Groups, filter.GroupID, "group").Name;
            if (task.TaskJob != TaskJob.oPEN_VERIFY_JOB)
            {
                var policyId = filter.PolicyRefVO == null ? Guid.Empty : filter.PolicyRefVO.PolicyDBRef;
                filter.PolicyRefVO.PolicyName = Known(Store.Policies, policyId, "policy").PolicyMetaDataVO.Name;
            }
        }

        private static T Known<T>(Dictionary<Guid, T> table, Guid id, string what)
        {
            T value;
            if (id == Guid.Empty)
            {
                throw new ArgumentException("The job needs a " + what + ".");
            }

            if (!table.TryGetValue(id, out value))
            {
                throw new ExceptionNotFound("No " + what + " with id " + id);
            }

            return value;
        }

        /// <summary>
        /// Records the schedule's latest due time as a run and sets the status and next run date
        /// (none after a one-time job's run). Discovery jobs are run once, when they are added.
        /// </summary>
        private static ScheduledTaskVO Refresh(ScheduledTaskVO task, DateTime now)
        {
            if (task.TaskJob == TaskJob.Discovery)
            {
                return task;
            }

            var schedule = task.ScheduleVO;
            var next = schedule.StartTime;
            if (schedule.StartTime <= now)
            {
                long k = (now - schedule.StartTime).Ticks / (Due(schedule, 1) - schedule.StartTime).Ticks;
                while (k > 0 && Due(schedule, k) > now)
                {
                    k--;
                }

                while (Due(schedule, k + 1) <= now)
                {
                    k++;
                }

                task.LastRunDate = Due(schedule, k) > task.LastRunDate ? Due(schedule, k) : task.LastRunDate;
                next = Due(schedule, k + 1);
            }

            task.NextRunDate = next == DateTime.MaxValue ? default(DateTime) : next;
            if (task.LastRunDate != default(DateTime))
            {
                task.Status = now < task.LastRunDate + RunTime ? "Running" : "Completed";
            }

            return task;
        }

        /// <summary>
        /// The k-th due time of a schedule (the start is the 0th); MaxValue when there is none.
        /// </summary>
        private static DateTime Due(ScheduleVO schedule, long k)
        {
            var start = schedule.StartTime;
            try
            {
                switch (schedule.RepeatCycle)
                {
                    case RepeatCycle.Minutely:
                        return start.AddMinutes(k);
                    case RepeatCycle.Hourly:
                        return start.AddHours(k);
                    case RepeatCycle.Daily:
                        return start.AddDays(k);
                    case RepeatCycle.Weekly:
                        return start.AddDays(7 * k);
                    case RepeatCycle.Monthly:
                        return start.AddMonths((int)k);
                    default:
                        return k == 0 ? start : DateTime.MaxValue;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return DateTime.MaxValue;
            }
        }
    }
}
