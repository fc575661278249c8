// Stand-in for the product's BusinessObjects library, written from its callers in src/.
using System;

namespace BusinessObjects
{
    public class PolicyVO
    {
        public PolicyMetaDataVO PolicyMetaDataVO { get; set; }
    }

    /// <summary>A policy's identity, lock and dates; LastUsed is DateTime.MaxValue when never used.</summary>
    public class PolicyMetaDataVO
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string PolicySetId { get; set; }
        public string Version { get; set; }
        public Common.PolicyState PolicyState { get; set; }
        public string LockedBy { get; set; }
        public DateTime DateLocked { get; set; }
        public DateTime LastUpdated { get; set; }
        public DateTime LastUsed { get; set; }
    }

    /// <summary>The policy a job applies, by id, with its name.</summary>
    public class PolicyReferenceVO
    {
        public Guid PolicyDBRef { get; set; }
        public string PolicyName { get; set; }
    }
}
