/*
 * Validates the IpAddresses list of a discovery job, but only when the job type read from the
 * named property is IPList. For other types it returns null, which the validation framework treats
 * as success. For an IPList job the list must be non-null and non-empty, and each entry must start
 * with a dotted four-part IPv4 address before any colon.
 */
namespace IXVEVO.Selbelia.Web.DiscoveryMgmt
{
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Net;
    using global::Common;
    using System.Reflection;
    using System.Collections.Generic;

    public class ValidateIPAddressesAttribute : ValidationAttribute
    {
        public ValidateIPAddressesAttribute(params string[] propertyNames)
        {
            this.PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var properties = this.PropertyNames.Select(validationContext.ObjectType.GetProperty);
            var discoveryTaskType = properties.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<DiscoveryTaskType>();
            if (discoveryTaskType.ToList().Count > 0 && discoveryTaskType.ToList()[0] == DiscoveryTaskType.IPList)
            {
                if (value == null)
                {
                    return new ValidationResult("IPAddresses should not be null in case of Immediate Discovery.");
                }

                var ipAddresses = (List<string>)value;
                if (ipAddresses.Count == 0)
                {
                    return new ValidationResult("IPAddresses should not be empty list in case of Immediate Discovery.");
                }

                IPAddress ip;
                foreach (var ipAddress in ipAddresses)
                {
                    var ipData = ipAddress.Split(':');
                    if (ipData[0].Split('.').Length != 4 || !IPAddress.TryParse(ipData[0], out ip))
                    {
                        return new ValidationResult("IPAddresses are not in valid format.");                        
                    }
                }
            }

            return null;
        }
    }
}
