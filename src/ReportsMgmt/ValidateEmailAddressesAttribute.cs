/*
 * Validates a list of email recipients on a model property. Each non-empty address is
 * length-checked, then has its domain converted to ASCII through IDN mapping, then is matched
 * against a regular expression. The list fails if any address fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [ExcludeFromCodeCoverage]
    public class ValidateEmailAddressesAttribute : ValidationAttribute
    {
        public ValidateEmailAddressesAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value != null)
            {
                var recepients = (List<string>)value;

                // Uses the non-short-circuit &, so every address is checked even after one fails.
                // An empty list aggregates to true.
                var result = recepients.Aggregate(true,
                    (current, recipient) => current & ValidateEmailAddress(recipient, 256));

                if (!result)
                {
                    return new ValidationResult("Invalid Email Address entered in recipients.");
                }
            }
            return null;
        }

        private bool ValidateEmailAddress(string address, int maxLength)
        {
            // Null or empty entries count as valid, so a list made only of blank strings passes.
            if (string.IsNullOrEmpty(address))
            {
                return true;
            }

            if (ValidateStringLength(address, 0, maxLength))
            {
                // Any exception in the try is swallowed and the address counts as invalid. This
                // covers a regex timeout and the FormatException that DomainMapper throws for a
                // domain that IDN mapping rejects.
                try
                {
                    // Normalize the domain
                    string domainNormalized = Regex.Replace(address, @"(@)(.+)$", DomainMapper,
                        RegexOptions.None, TimeSpan.FromMilliseconds(200));

                    // Regular expression, which is used to validate an E-Mail address.
                    string expression = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                                        @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

                    // Matching ignores case. The pattern accepts a quoted or dotted local part,
                    // and a domain that is either a bracketed IPv4 literal or dotted host labels.
                    return Regex.IsMatch(domainNormalized, expression, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        private bool ValidateStringLength(string value, int minLength, int maxLength)
        {
            return !string.IsNullOrEmpty(value) && value.Length >= minLength && value.Length <= maxLength;
        }

        private string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            var mapper = new IdnMapping();

            string domainName = match.Groups[2].Value;
            try
            {
                domainName = mapper.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                throw new FormatException();
            }

            return match.Groups[1].Value + domainName;
        }
    }
}
