/*
 * Validation attribute that checks a list of recipient strings as email addresses. Each entry has
 * its domain converted to ASCII through IdnMapping, then must match a strict address pattern and
 * be at most 256 characters long. Blank entries count as valid. Any failing entry produces one
 * shared error message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    public class ValidateRecipientsAttribute : ValidationAttribute
    {
        public ValidateRecipientsAttribute(params string[] propertyNames)
        {
            this.PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // A null list passes here; presence is left to the Required attribute.
            if (value != null)
            {
                // Any value other than a List<string> makes this cast throw InvalidCastException.
                var recipients = (List<string>)value;
                // Uses & rather than &&, so every address is checked even after one fails; an
                // empty list yields true.
                var isValid = recipients.Aggregate(true, (current, recipient) => current & (this.ValidateEmailAddress(recipient, 256)));

                if (!isValid)
                {
                    return new ValidationResult("Invalid Email Address entered in recipients.");
                }
            }
            return null;
        }

        private bool ValidateEmailAddress(string address, int maxLength)
        {
            if (string.IsNullOrEmpty(address))
            {
                return true;
            }

            // The local part is either quoted, or starts and ends with a letter or digit with no
            // consecutive dots. The domain is either a bracketed IPv4 literal or dotted labels
            // ending in a label of 2 to 24 characters.
            const string patternStrict = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                                 @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
            if (this.ValidateStringLength(address, 0, maxLength))
            {
                try
                {
                    // Both regex calls have timeouts. A timeout, or the FormatException thrown by
                    // DomainMapper when IdnMapping rejects a domain, is caught, and the address
                    // counts as invalid.
                    var normalizedAddress = Regex.Replace(address, @"(@)(.+)$", this.DomainMapper, RegexOptions.None, TimeSpan.FromMilliseconds(200));
                    return Regex.IsMatch(normalizedAddress, patternStrict, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        private bool ValidateStringLength(string value, int minLength, int maxLength)
        {
            // Because empty strings fail here, the effective minimum is one character even when
            // minLength is 0.
            if (!string.IsNullOrEmpty(value) && value.Length >= minLength && value.Length <= maxLength)
            {
                return true;
            }

            return false;
        }

        private string DomainMapper(Match match)
        {
            var idnMapping = new IdnMapping();

            // Group 1 is the @ and group 2 is everything after it, so only the domain is converted
            // and the local part is kept as is.
            var domainName = match.Groups[2].Value;
            try
            {
                domainName = idnMapping.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                throw new FormatException();
            }

            return match.Groups[1].Value + domainName;
        }
    }
}
