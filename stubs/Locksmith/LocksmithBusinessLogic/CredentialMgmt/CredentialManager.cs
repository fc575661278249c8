// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.CredentialMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using LocksmithBusinessLogic.DeviceMgmt;

namespace LocksmithBusinessLogic.CredentialMgmt
{
    /// <summary>
    /// The global (default) credentials and those of single devices. A request changes only the
    /// parts whose UpdateFlag is set; nothing is tried on the devices.
    /// </summary>
    public class CredentialManager : ICredentialManager
    {
        public CredentialsSetRequestVO GetGlobalCredentials()
        {
            lock (Store.Sync)
            {
                return new CredentialsSetRequestVO { CredentialsVO = Copy(Store.GlobalCredentials) };
            }
        }

        public void UpdateGlobalCredentials(CredentialsSetRequestVO credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            lock (Store.Sync)
            {
                Apply(Store.GlobalCredentials, credentials);
            }
        }

        public void UpdateDeviceCredentials(List<Guid> deviceIds, CredentialsSetRequestVO credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            DeviceManager.Update(deviceIds, d => SetOnDevice(d, credentials));
        }

        /// <summary>
        /// Applies a request to a device's own credentials (call under Store.Sync).
        /// </summary>
        internal static void SetOnDevice(DeviceVO device, LSCredential request)
        {
            CredentialsVO own;
            if (!Store.DeviceCredentials.TryGetValue(device.ID, out own))
            {
                own = Store.DeviceCredentials[device.ID] = new CredentialsVO();
            }

            Apply(own, request);
            device.HasCredentialsSet = IsAnySet(own);
        }

        internal static bool IsAnySet(CredentialsVO credentials)
        {
            return typeof(CredentialsVO).GetProperties().Any(p => p.Name.StartsWith("Flag") && (bool)p.GetValue(credentials));
        }

        internal static CredentialsVO Copy(CredentialsVO source)
        {
            var copy = new CredentialsVO();
            foreach (var property in typeof(CredentialsVO).GetProperties())
            {
                property.SetValue(copy, property.GetValue(source));
            }

            return copy;
        }

        /// <summary>
        /// Copies each part whose UpdateFlag is set: its "set" flag, and its value while set.
        /// </summary>
        private static void Apply(CredentialsVO target, LSCredential request)
        {
            var source = request.CredentialsVO ?? new CredentialsVO();
            foreach (var part in Parts)
            {
                if ((bool)typeof(LSCredential).GetProperty("UpdateFlag" + part[0]).GetValue(request))
                {
                    var flag = typeof(CredentialsVO).GetProperty("Flag" + part[1] + "Set");
                    var value = typeof(CredentialsVO).GetProperty(part[1]);
                    var isSet = (bool)flag.GetValue(source);
                    flag.SetValue(target, isSet);
                    value.SetValue(target, isSet ? value.GetValue(source) : value.PropertyType.IsValueType ? Activator.CreateInstance(value.PropertyType) : null);
                }
            }
        }

        /// <summary>
        /// The name of each part in the update flags, and in the values.
        /// </summary>
        private static readonly string[][] Parts =
        {
            new[] { "AdminPassword", "AdminPassword" }, new[] { "BootloaderPassword", "BootloaderPassword" },
            new[] { "PjlPassword", "PjlPassword" }, new[] { "SystemPassword", "FileSystemPassword" },
            new[] { "SnmpV1GetCommunityName", "SnmpV1GetCommunityName" }, new[] { "SnmpV1SetCommunityName", "SnmpV1SetCommunityName" },
            new[] { "SnmpV3UserName", "SnmpV3UserName" }, new[] { "SnmpV3AuthenticationPassword", "SnmpV3AuthenticationPassword" },
            new[] { "SnmpV3AuthenticationProtocol", "SnmpV3AuthenticationProtocol" }, new[] { "SnmpV3PrivacyPassword", "SnmpV3PrivacyPassword" },
            new[] { "SnmpV3PrivacyProtocol", "SnmpV3PrivacyProtocol" }
        };
    }
}
