/*
 * POST body for the device list: which group to list and the includeGroups switch passed to the
 * device manager.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class DeviceListFilter
    {
        [DataMember]
        public Guid groupId { get; set; }
        [DataMember]
        public bool includeGroups { get; set; }
    }
}
