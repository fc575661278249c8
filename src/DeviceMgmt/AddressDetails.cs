/*
 * Data contract for one address entry: an IPv4 address or host name, plus a status and error
 * message that only this assembly can set.
 */
using System.Runtime.Serialization;
using Common;
using System.ComponentModel.DataAnnotations;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class AddressDetails
    {
        [DataMember][RegularExpression(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$", ErrorMessage = "Invalid IP Address")]
        public string IPAddress { get; set; }
        [DataMember]
        public string HostName { get; set; }
        [DataMember]
        public Status Status { get; internal set; }
        [DataMember]
        public string ErrorMessage { get; internal set; }
    }
}
