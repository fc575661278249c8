// Stand-in for the product's BusinessObjects library, written from its callers in src/.
using System;

namespace BusinessObjects
{
    /// <summary>A job of any kind as the jobs list shows it.</summary>
    public class TaskBaseVO
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public Common.TaskJob TaskJob { get; set; }
        public ScheduleVO ScheduleVO { get; set; } = new ScheduleVO();
        public QueryFilterDeviceVO QueryFilterDeviceVO { get; set; }
        public bool SendEmail { get; set; }
        public string Status { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime LastRunDate { get; set; }
        public DateTime NextRunDate { get; set; }
    }

    /// <summary>A scheduled job; DiscoveryVO describes the addresses of a discovery job.</summary>
    public class ScheduledTaskVO : TaskBaseVO
    {
        public Common.TaskType TaskType { get; set; }
        public DiscoveryVO DiscoveryVO { get; set; } = new DiscoveryVO();
    }

    public class ScheduleVO
    {
        public DateTime StartTime { get; set; }
        public Common.RepeatCycle RepeatCycle { get; set; }
    }

    /// <summary>What a discovery job scans: an address list, a start/end range or a subnet.</summary>
    public class DiscoveryVO
    {
        public Guid ID { get; set; }
        public Guid GroupID { get; set; }
        public Common.DiscoveryTaskType DiscoveryType { get; set; }
        public string IPAddresses { get; set; }
        public string StartIPRange { get; set; }
        public string EndIPRange { get; set; }
        public int Hops { get; set; }
    }
}
