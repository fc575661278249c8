// Stand-in for the product's BusinessObjects library, written from its callers in src/.
using System;
using System.Collections.Generic;

namespace BusinessObjects
{
    /// <summary>A scheduled report: what it contains, its formats, where it goes and when it runs.</summary>
    public class ScheduledReportsVO
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public Guid GroupID { get; set; }
        public string GroupName { get; set; }
        public bool IsPDF { get; set; }
        public bool IsCSV { get; set; }
        public List<string> EmailAddresses { get; set; }
        public string FileLocation { get; set; }
        public bool OverWriteFileName { get; set; }
        public Common.RepeatCycle RepeatCycle { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ScheduledBy { get; set; }
        public bool ExecutiveSummary { get; set; }
        public bool DevicesAssessed { get; set; }
        public bool DevicesNotAssessed { get; set; }
        public bool PolicyItemsAssessed { get; set; }
        public bool Recommendation { get; set; }
        public bool Remediation { get; set; }
        public DateTime LastRunDate { get; set; }
        public string LastRunStatus { get; set; }
    }
}
