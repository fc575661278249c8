/*
 * Pairs a list of device IDs with a string-to-string tag map; neither collection is created by
 * default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
 [DataContract]
    public class DevicesTags
    {
        [DataMember]
        public List<Guid> deviceIds { get; set; }
        [DataMember]
        public IDictionary<string, string> Tags { get; set; }
    }
}
