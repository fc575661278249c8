/*
 * Data contract pairing one IP address with a status that only this assembly sets.
 */
using System.Runtime.Serialization;
using Common;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class IPAddressDetails
    {        
        [DataMember]
        public string IPAddress { get; set; }
        [DataMember]
        public Status Status { get; internal set; }        
    }
}
