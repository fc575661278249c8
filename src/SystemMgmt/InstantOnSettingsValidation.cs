/*
 * Checks that an Instant On request turning the feature on names a usable authentication setup. If
 * it does not, it throws ArgumentException with a generic message.
 */
using System;
using Common;
namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    public static class InstantOnSettingsValidation
    {
        public static void ValidateInstantOnSettings(InstantOnSettings instantOnSettings)
        {

            // Null or false skips every check, so a request that turns the feature off is accepted
            // with any mode or thumbprint.
            if (instantOnSettings.EnableInstantOn.HasValue)
                if (instantOnSettings.EnableInstantOn.Value)
                {
                    CheckForValidAuthenticationMode(instantOnSettings);
                }
        }

        private static void CheckForValidAuthenticationMode(InstantOnSettings instantOnSettings)
        {
            // Certificate mode needs a non-blank thumbprint. DeviceSerial mode needs a non-null
            // list only when UseDeviceSerialNumberList is true, so an empty list passes. Any other
            // mode value is rejected. For example, DeviceSerial with the flag true and
            // DeviceSerialNumbers null throws.
            switch (instantOnSettings.AuthenticationMode)
            {
                case HdapAuthenticationMode.Certificate:
                    if (string.IsNullOrWhiteSpace(instantOnSettings.CertificateThumbprint))
                    {
                        throw new ArgumentException("Invalid request");
                    }
                    break;
                case HdapAuthenticationMode.DeviceSerial:
                    if (instantOnSettings.UseDeviceSerialNumberList && instantOnSettings.DeviceSerialNumbers == null)
                    {
                        throw new ArgumentException("Invalid request");
                    }
                    break;
                default:
                    throw new ArgumentException("Invalid request");
            }
        }
    }
}
