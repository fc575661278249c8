// Stands in for the product's Locksmith WCF service (ILocksmithService), hosted in-process by BizLogicMgr.Init over the same store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BusinessObjects;
using Common;
using Common.AuditLogging;
using Common.LocksmithLog;
using LocksmithBusinessLogic.LicenseMgmt;
using LocksmithBusinessLogic.SystemMgmt;
using LocksmithCore;

namespace LocksmithBusinessLogic.LocksmithService
{
    /// <summary>
    /// One instance serves every call; the store is touched only under Store.Sync. No licence is ever
    /// installed, so the licence operations refuse.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class LocksmithServiceImpl : ILocksmithService
    {
        internal static NetTcpBinding CreateBinding()
        {
            var binding = new NetTcpBinding(SecurityMode.Transport) { MaxReceivedMessageSize = 100000000 };
            binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
            binding.ReaderQuotas.MaxStringContentLength = 100000000;
            return binding;
        }

        public void DeleteTasks(List<Guid> taskIds)
        {
            var user = CallingUser();
            if (taskIds == null)
            {
                throw Invalid("taskIds is required.");
            }

            int count = 0;
            lock (Store.Sync)
            {
                foreach (var id in taskIds)
                {
                    count += Store.Tasks.Remove(id) | Store.ScheduledReports.Remove(id) ? 1 : 0;
                }
            }

            Audit("Tasks deleted: " + count, user, AuditLoggingOutcome.Success);
        }

        public LicenseDetails GetLicenseDetails()
        {
            CallingUser();
            return new LicenseDetails
            {
                LicenseType = LicenseType.NoLicense,
                LicenseServerConnectionStatus = LicenseServerConnectionStatus.NotConnected,
                LastTimeConnectedToLicenseServer = DateTime.MinValue
            };
        }

        public bool AddLicense(LicenseFileData licenseFileData)
        {
            var user = CallingUser();
            if (licenseFileData == null || string.IsNullOrEmpty(licenseFileData.LicenseData))
            {
                throw Invalid("LicenseData is required.");
            }

            Audit("License refused: no licence can be installed", user, AuditLoggingOutcome.Failure);
            return false;
        }

        public AssignLicenseResultsVO AssignLicenses(List<Guid> deviceIds)
        {
            var user = CallingUser();
            if (deviceIds == null)
            {
                throw Invalid("deviceIds is required.");
            }

            lock (Store.Sync)
            {
                var unknown = deviceIds.Where(id => !Store.Devices.ContainsKey(id)).ToList();
                if (unknown.Count > 0)
                {
                    throw Invalid("Unknown device " + unknown[0]);
                }
            }

            foreach (var id in deviceIds.Distinct())
            {
                Audit("License not assigned to device " + id + ": no licence available", user, AuditLoggingOutcome.Failure);
            }

            return new AssignLicenseResultsVO { NumLicensesAssigned = 0, NumLicensesAvailable = 0 };
        }

        public bool DeallocateLicensesFromUnsupportedDevices(Guid groupId)
        {
            var user = CallingUser();
            int count = 0;
            lock (Store.Sync)
            {
                if (!Store.Groups.ContainsKey(groupId))
                {
                    throw NotFound("Unknown group " + groupId);
                }

                HashSet<Guid> members;
                foreach (var id in Store.GroupDevices.TryGetValue(groupId, out members) ? members : new HashSet<Guid>())
                {
                    DeviceVO device;
                    if (Store.Devices.TryGetValue(id, out device) && device.IsDeviceSupported == LSSupportedStatus.NotSupported && device.IsLicensed)
                    {
                        device.IsLicensed = false;
                        count++;
                    }
                }
            }

            Audit("Licenses deallocated from unsupported devices: " + count, user, AuditLoggingOutcome.Success);
            return true;
        }

        public void UpdateInstantOnSettings(Guid id, InstantOnSettings settings)
        {
            var user = CallingUser();
            if (settings == null)
            {
                throw Invalid("settings is required.");
            }

            lock (Store.Sync)
            {
                if (Store.InstantOnSettings.Id != id)
                {
                    throw NotFound("Unknown Instant-On settings " + id);
                }

                if (settings.PolicyId != Guid.Empty && !Store.Policies.ContainsKey(settings.PolicyId))
                {
                    throw Invalid("Unknown policy " + settings.PolicyId);
                }

                settings.Id = id;
                settings.DeviceSerialNumbers = settings.DeviceSerialNumbers == null ? null : settings.DeviceSerialNumbers.ToList();
                Store.InstantOnSettings = settings;
            }

            Audit("InstantOn settings stored", user, AuditLoggingOutcome.Success);
        }

        /// <summary>
        /// The user named by the encrypted "AccessToken" header; without one the call is refused.
        /// </summary>
        private static string CallingUser()
        {
            string user = null;
            try
            {
                var headers = OperationContext.Current.IncomingMessageHeaders;
                int index = headers.FindHeader("AccessToken", string.Empty);
                if (index >= 0)
                {
                    user = DataProtection.Decrypt(headers.GetHeader<string>(index), DataKeys.StaticPassPhrase, DataKeys.StaticSaltValue);
                }
            }
            catch (Exception e)
            {
                ServiceLogger.Error("Locksmith service: unreadable AccessToken header: " + e.Message);
            }

            if (string.IsNullOrEmpty(user))
            {
                throw Denied("The caller is not known.");
            }

            return user;
        }

        private static void Audit(string message, string user, AuditLoggingOutcome outcome)
        {
            BizLogicMgr.AuditLog.Info(message, user, LogUtils.GetIPAddress(), outcome);
        }

        private static FaultException<FaultInvalidArgument> Invalid(string message)
        {
            return new FaultException<FaultInvalidArgument>(new FaultInvalidArgument { Message = message }, message);
        }

        private static FaultException<FaultNotFound> NotFound(string message)
        {
            return new FaultException<FaultNotFound>(new FaultNotFound { Message = message }, message);
        }

        private static FaultException<FaultPermissionDenied> Denied(string message)
        {
            return new FaultException<FaultPermissionDenied>(new FaultPermissionDenied { Message = message }, message);
        }
    }
}
