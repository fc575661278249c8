/*
 * Converts web discovery requests into ScheduledTaskVO objects for the business layer.
 * ConvertToScheduledTaskVO builds a discovery task from a DiscoveryJob, and ToScheduledTaskVo
 * builds a minimal task holding only name and job from an update request.
 */
using System;

using BusinessObjects;

using Common;

namespace IXVEVO.Selbelia.Web.DiscoveryMgmt
{
    public static class DiscoveryExtensions
    {
        public static ScheduledTaskVO ConvertToScheduledTaskVO(this DiscoveryJob discovery)
        {
            ScheduledTaskVO scheduledTask = new ScheduledTaskVO();
            scheduledTask.TaskJob = TaskJob.Discovery;
            scheduledTask.TaskType = TaskType.FutureDiscovery;
            // Nothing here assigns ScheduleVO or DiscoveryVO, so this relies on ScheduledTaskVO's
            // constructor to create them. StartTime is the local clock at the moment of
            // conversion.
            scheduledTask.ScheduleVO.StartTime = DateTime.Now;
            scheduledTask.DiscoveryVO.GroupID = discovery.GroupId;
            // A new id is made on each call, so converting the same job twice gives two different
            // discovery ids.
            scheduledTask.DiscoveryVO.ID = System.Guid.NewGuid();

            // Every type other than IPList and Subnet falls to the last branch and is stored as
            // StartEndIPRange.
            if (discovery.DiscoveryType == DiscoveryTaskType.IPList)
            {
                if (discovery.IpAddresses != null)
                {
                    scheduledTask.DiscoveryVO.IPAddresses = string.Join(";", discovery.IpAddresses.ToArray());
                }

                scheduledTask.DiscoveryVO.DiscoveryType = DiscoveryTaskType.IPList;
            }
            else if (discovery.DiscoveryType == DiscoveryTaskType.Subnet)
            {                
                scheduledTask.DiscoveryVO.DiscoveryType = DiscoveryTaskType.Subnet;
                scheduledTask.DiscoveryVO.Hops = discovery.Hops;
            }
            else
            {
                scheduledTask.DiscoveryVO.DiscoveryType = DiscoveryTaskType.StartEndIPRange;
                scheduledTask.DiscoveryVO.StartIPRange = discovery.StartIPRange;
                scheduledTask.DiscoveryVO.EndIPRange = discovery.EndIPRange;
            }

            scheduledTask.Name = discovery.DiscoveryJobName;

            return scheduledTask;
        }        

        /// <summary>
        /// Converts Web API discoveryjob request vo to scheduled task vo
        /// </summary>
        /// <param name="discoveryJobDetails">webapi discoveryJob vo</param>
        /// <returns>scheduled task vo</returns>
        public static ScheduledTaskVO ToScheduledTaskVo(this DiscoveryJobUpdateDetails discoveryJobDetails)
        {
            // Only Name and TaskJob are set; TaskJob is always Discovery because it comes from
            // DiscoveryJobUpdateDetails.Type.
            var scheduledTaskVo = new ScheduledTaskVO
            {
                Name = discoveryJobDetails.Name,
                TaskJob = discoveryJobDetails.Type,
            };
            return scheduledTaskVo;
        }
    }
}
