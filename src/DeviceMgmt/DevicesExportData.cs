/*
 * Wraps exported device data as a single XML string, which starts empty rather than null and can
 * be set only within this assembly.
 */
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class DevicesExportData
    {

        public DevicesExportData() { }

        private string _XMLData = string.Empty;

        [DataMember]
        public string XMLData
        {
            get { return _XMLData; }
            internal set { _XMLData = value; }
        }
    }
}
