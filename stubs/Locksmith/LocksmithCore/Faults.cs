// Stand-in for the WCF fault details of the product library namespace LocksmithCore (called by the web app; written from its callers).
using System.Runtime.Serialization;

namespace LocksmithCore
{
    [DataContract]
    public class FaultPermissionDenied
    {
        [DataMember]
        public string Message { get; set; }
    }

    [DataContract]
    public class FaultInvalidArgument
    {
        [DataMember]
        public string Message { get; set; }
    }

    [DataContract]
    public class FaultNotFound
    {
        [DataMember]
        public string Message { get; set; }
    }
}
