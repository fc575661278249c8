// Stand-in for the product library namespace DataObjects: LockInfo (called by the web app; written from its callers).
using System;

namespace DataObjects
{
    /// <summary>Who holds a policy's edit lock and since when; who is empty when unlocked.</summary>
    public class LockInfo
    {
        public string who = string.Empty;

        public DateTime when;
    }
}
