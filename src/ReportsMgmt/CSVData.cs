/*
 * Holds one detailed-report row as plain strings: device, host name, IP address, run date, policy,
 * item, risk and description.
 */
namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    public class CsvData
    {
        /// <summary>
        /// Each argument is assigned to the property of the same name, so dates arrive already
        /// formatted as text.
        /// </summary>
        public CsvData( string device, string hostname, string ipAddress, string dateRun, string policy, string item, string risk, string description)
        {
            Device = device;
            Hostname = hostname;
            IPAddress = ipAddress;
            DateRun = dateRun;
            Policy = policy;
            Item = item;
            Risk = risk;
            Description = description;
        }
        public string Device { get; set; }
        public string Hostname { get; set; }
        public string IPAddress { get; set; }
        public string DateRun { get; set; }
        public string Policy { get; set; }
        public string Item { get; set; }
        public string Risk { get; set; }
        public string Description { get; set; }
    }
}
