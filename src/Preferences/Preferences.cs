/*
 * Client-side web application settings: the idle-timeout switch, the timeout length and the
 * maximum upload size.
 */
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.Preferences
{
    [DataContract]
    public class Preferences
    {
        [DataMember]
        public bool EnableClientIdleTimeOut { get; internal set; }

        [DataMember]
        public int ClientIdleTimeout { get; internal set; }

        [DataMember]
        public int MaxFileUploadSize { get; internal set; }
    }
}
