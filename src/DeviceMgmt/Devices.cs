/*
 * Data contract carrying a single device count, set only within this assembly.
 */
using System.Runtime.Serialization;
using Common;
using LocksmithBusinessLogic.DeviceMgmt;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class Devices 
    {
        [DataMember]
        public int Count { get; internal set; }
        
    }
}
