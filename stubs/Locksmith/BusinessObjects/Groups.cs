// Stand-in for the product's BusinessObjects library, written from its callers in src/.
using System;

namespace BusinessObjects
{
    /// <summary>A device group; FilterVO.DeviceIDs holds its member devices.</summary>
    public class LSGroupVO
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public Common.GroupType GroupType { get; set; }
        public Guid ParentID { get; set; }
        public string ParentName { get; set; }
        public bool IsAutoGroup { get; set; }
        public string GroupFilterCriteria { get; set; }
        public QueryFilterDeviceVO FilterVO { get; set; } = new QueryFilterDeviceVO();
    }
}
