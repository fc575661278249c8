/*
 * Cross-field validation for UseDefaultCredentials: when it is true, the string properties named
 * in the constructor must all be empty. It reads them by reflection from the object being
 * validated.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using IXVEVO.Selbelia.Web.Authentication;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    using System;

    public class ValidateUseDefaultCredentialsAttribute : ValidationAttribute
    {
        public ValidateUseDefaultCredentialsAttribute(params string[] propertyNames)
        {
            this.PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var properties = this.PropertyNames.Select(validationContext.ObjectType.GetProperty);
            // OfType<string> drops null values, so unless all three named properties are non-null
            // strings the count is not 3 and the check is skipped. For example, Username "a" with
            // Password null and Domain "" passes here.
            var vals = properties.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<string>();

            // Only a true value triggers the check; null or false always passes.
            if (value != null && Convert.ToBoolean(value) && vals != null && vals.ToList().Count == 3)
            {
                if (!string.IsNullOrEmpty(vals.ToList()[0]) || !string.IsNullOrEmpty(vals.ToList()[1]) || !string.IsNullOrEmpty(vals.ToList()[2]))
                {
                    return new ValidationResult("If UseDefaultCredentials enabled then Username,Password and Domain should be empty.");
                }
            }
            return null;
        }
    }
}
