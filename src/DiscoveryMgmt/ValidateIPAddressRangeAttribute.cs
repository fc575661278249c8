/*
 * Checks a start/end IPv4 range on a discovery job. IsValid reads the properties named in the
 * constructor from the object being validated and takes the first DiscoveryTaskType value as the
 * job type. For any type other than IPList or Subnet, it requires the annotated start value and a
 * non-null string among those properties, which is the end address. IsValidIPRange then parses
 * both and converts them to numbers with GetInteger. It rejects a reversed range or one holding
 * more addresses than GetClassBSize allows. Returning null reports success to the validation
 * framework.
 */
namespace IXVEVO.Selbelia.Web.DiscoveryMgmt
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using global::Common;

    public class ValidateIPAddressRangeAttribute : ValidationAttribute
    {
        public ValidateIPAddressRangeAttribute(params string[] propertyNames)
        {
            this.PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var properties = this.PropertyNames.Select(validationContext.ObjectType.GetProperty);
            var discoveryTaskType = properties.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<DiscoveryTaskType>();
            // Only the first DiscoveryTaskType found among the named properties decides the case;
            // IPList and Subnet jobs skip range checking entirely.
            if (discoveryTaskType.ToList().Count > 0 && discoveryTaskType.ToList()[0] != DiscoveryTaskType.IPList && discoveryTaskType.ToList()[0] != DiscoveryTaskType.Subnet)
            {
                if (value == null)
                {
                    return new ValidationResult("StartIPRange should not be empty or null in case of Range Discovery.");
                }

                // OfType<string> skips the enum value and drops a null EndIPRange, so a missing
                // end address leaves the sequence empty and hits the error below.
                var endIPRange = properties.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<string>();
                if (endIPRange.ToList().Count == 0)
                {
                    return new ValidationResult("EndIPRange should not be empty or null in case of Range Discovery.");
                }

                var startIp = Convert.ToString(value);
                var endIp = endIPRange.ToList()[0];
                var errMessage = string.Empty;
                if (!this.IsValidIPRange(startIp, endIp, ref errMessage))
                {
                    return new ValidationResult(errMessage);
                }
            }

            return null;
        }

        private bool IsValidIPRange(string startIP, string endIP, ref string errorMessage)
        {
            IPAddress startIPRange = null;
            IPAddress endIPRange = null;

            // The || short-circuits, so the end address is parsed only when the start parses;
            // either failure gives the same message.
            if (!IPAddress.TryParse(startIP, out startIPRange) || !IPAddress.TryParse(endIP, out endIPRange))
            {
                errorMessage = "Either StartIPRange or EndIPRange is invalid.";
                return false;
            }

            if (this.GetInteger(startIPRange) > this.GetInteger(endIPRange))
            {
                errorMessage = "StartIPRange is greater than EndIPRange.";
                return false;
            }

            var ipRangeLimit = this.GetClassBSize();
            var ipRange = this.GetCount(startIPRange, endIPRange);
            if (ipRange > ipRangeLimit)
            {
                errorMessage = "Given range is greater than max allowed IP Addresses range.";
                return false;
            }

            return true;
        }

        private int GetClassBSize()
        {
            // 2^16 - 2 = 65534 addresses is the largest range accepted.
            var maxClassBSize = (int)Math.Pow(2, 14 + 2) - 2;
            return maxClassBSize;
        }

        private long GetCount(IPAddress StartIPRange, IPAddress EndIPRange)
        {
            return this.GetInteger(EndIPRange) - this.GetInteger(StartIPRange) + 1;
        }

        private long GetInteger(IPAddress IP)
        {
            byte[] byteIP = IP.GetAddressBytes();

            long nResult = byteIP[0];
            nResult = (nResult * 256) + byteIP[1];
            nResult = (nResult * 256) + byteIP[2];
            nResult = (nResult * 256) + byteIP[3];

            return nResult;
        }
    }
}
