/*
 * Data contract describing a device discovery request. It names the target group, a discovery
 * type, and fields for an IP list, a hop count, a start/end IP range and a display name, all of
 * which clients can set freely.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Common;
using Microsoft.Practices.Unity.Utility;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class Discovery
    {
        [DataMember]
        public Guid GroupID { get; set; }

        [DataMember]
        public DiscoveryTaskType DiscoveryType { get; set; }

        [DataMember]
        public List<string> IpAddresses { get; set; }

        [DataMember]
        public int Hops { get; set; }

        [DataMember]
        public string StartIPRange { get; set; }

        [DataMember]
        public string EndIPRange { get; set; }

        [DataMember]
        public string DiscoveryName { get; set; }
    }
}
