/*
 * Request body for the device credentials PUT: the target device IDs and one Credential to apply
 * to all of them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IXVEVO.Selbelia.Web.CredentialMgmt;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class DeviceCredentials
    {
        [DataMember]
        public List<Guid> DeviceIds { get; set; }
        [DataMember]
        public Credential credential { get; set; }
    }
}
