/*
 * Wraps a WCF channel to the Locksmith service so web code can call it as ordinary methods. The
 * constructor builds a NetTcp channel, opens an OperationContextScope on it and adds an
 * AccessToken header holding the encrypted current user, so calls made through Proxy while that
 * scope is current carry the header. Each public method calls one service operation, may write an
 * audit entry through BizLogicMgr.AuditLog, and turns typed WCF faults into .NET exceptions.
 * Create, use and dispose an instance on one thread, as a using block does, since the scope binds
 * to the current thread.
 */
using IXVEVO.Selbelia.Web.Authentication;
using IXVEVO.Selbelia.Web.DeviceMgmt;
using IXVEVO.Selbelia.Web.SystemMgmt;
using IXVEVO.Selbelia.Web.LicenseMgmt;
using LocksmithBusinessLogic;
using LocksmithBusinessLogic.LocksmithService;
using LocksmithCore;
using DataObjects;
using BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Common;
using Common.AuditLogging;

namespace IXVEVO.Selbelia.Web.ServiceProxy
{
    /// <summary>
    /// Client that provides access to the Locksmith service.
    /// </summary>
    public class LocksmithServiceClient : IDisposable
    {

        /// <summary>
        /// Channel returned by the factory. Dispose casts it to IClientChannel and CreateProxy
        /// casts it to IContextChannel, both of which WCF channels implement.
        /// </summary>
        private ILocksmithService proxy;

        /// <summary>
        /// Operation context established for the secure communication with the underlying Locksmith service.
        /// </summary>
        public OperationContextScope Context { get; private set; }

        /// <summary>
        /// Set once disposal has run, so a second Dispose call does nothing.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Fixed local TCP endpoint; both CreateProxy and AddClientId build their factories against
        /// it.
        /// </summary>
        private static readonly string address = "net.tcp://localhost:8003/LocksmithService/";
        /// <summary>
        /// The WCF proxy for communication with the Locksmith service.
        /// </summary>
        public ILocksmithService Proxy
        {
            get { return this.proxy; }
        }

        /// <summary>
        /// Constructor for creation of client proxy.
        /// </summary>
        public LocksmithServiceClient()
        {
            // Connection setup happens here, so errors from token encryption or channel creation
            // surface from the constructor itself.
            CreateProxy();
        }

        /// <summary>
        /// Disposes the context.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the context.
        /// </summary>
        /// <param name="disposing"><c>true</c> if the class is disposing, otherwise <c>false</c>.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // The scope is disposed before the channel is closed, which restores the
                    // OperationContext that was current before the constructor ran. WCF requires
                    // nested scopes to be disposed in reverse order of creation on the same
                    // thread.
                    if (Context != null)
                        Context.Dispose();

                    if (this.Proxy != null)
                        ((IClientChannel)this.Proxy).Close();
                }
                this.disposed = true;
            }
        }

        public void DeleteJobs(List<Guid> jobIds)
        {
            // A null or empty list is a no-op: no audit entry is written and the service is not
            // called.
            if (jobIds != null && jobIds.Count > 0)
            {
                try
                {
                    // The audit entry is written with a Success outcome before the service call,
                    // so it records the request, not its result; a fault afterwards still leaves
                    // this entry in place.
                    BizLogicMgr.AuditLog.Info("Delete task initiated", LogUtils.GetUserName(), LogUtils.GetIPAddress(), AuditLoggingOutcome.Success);
                    Proxy.DeleteTasks(jobIds);
                }
                catch (FaultException<FaultPermissionDenied> e)
                {
                    // Typed faults map one to one: permission denied becomes
                    // UnauthorizedAccessException, invalid argument ArgumentException, not found
                    // ExceptionNotFound, and other faults a plain Exception.
                    throw new UnauthorizedAccessException(e.Message);
                }
                catch (FaultException<FaultInvalidArgument> e)
                {
                    throw new ArgumentException(e.Message);
                }
                catch (FaultException<Exception> e)
                {
                    // Only the fault message is kept; the fault detail is not passed on to the new
                    // exception.
                    throw new Exception(e.Message);
                }
            }
        }

        public IXVEVO.Selbelia.Web.LicenseMgmt.LicenseDetails GetLicenseDetails()
        {
            try
            {
                // Read-only lookup, so no audit entry is written.
                var licenseDetails = Proxy.GetLicenseDetails();
                // A null result from the service is returned as null rather than converted.
                return licenseDetails != null ? licenseDetails.ToWebLicenseDetails() : null;
            }
            catch (FaultException<FaultPermissionDenied> e)
            {
                throw new UnauthorizedAccessException(e.Message);
            }
            catch (FaultException<Exception> e)
            {
                throw new Exception(e.Message);
            }
        }

        #region License
        /// <summary>
        /// Maps the service's bool result to Status, and the audit outcome follows the same bool. A
        /// fault skips the audit entry entirely, because the exception leaves before the logging
        /// step.
        /// </summary>
        public global::Common.Status AddLicense(LicenseFileData licenseFileData)
        {
            try
            {
                //Add UserName and IPAddress in audit log
                var status = this.Proxy.AddLicense(licenseFileData.ToBLLicenseFileData()) ? global::Common.Status.Success : global::Common.Status.Failure;
                BizLogicMgr.AuditLog.Info("License added", LogUtils.GetUserName(), LogUtils.GetIPAddress(), status == global::Common.Status.Success ? AuditLoggingOutcome.Success : AuditLoggingOutcome.Failure);
                return status;
            }
            catch (FaultException<FaultPermissionDenied> e)
            {
                throw new UnauthorizedAccessException(e.Message);
            }
            catch (FaultException<FaultInvalidArgument> e)
            {
                throw new ArgumentException(e.Message);
            }
            catch (FaultException<Exception> e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region AssignLicenses

        public IXVEVO.Selbelia.Web.DeviceMgmt.AssignLicenseResults AssignLicenses(List<Guid> deviceIds)
        {
            try
            {
                // As in DeleteJobs, the audit entry is logged as Success before the service call,
                // so it records initiation only.
                BizLogicMgr.AuditLog.Info("Allocation of device licenses initiated", LogUtils.GetUserName(), LogUtils.GetIPAddress(), AuditLoggingOutcome.Success);

                var assignLicenseResultsVO = this.Proxy.AssignLicenses(deviceIds);
                return assignLicenseResultsVO != null ? assignLicenseResultsVO.ToWebAssignLicenseResults() : null;
            }
            catch (FaultException<FaultPermissionDenied> e)
            {
                throw new UnauthorizedAccessException(e.Message);
            }
            catch (FaultException<FaultInvalidArgument> e)
            {
                throw new ArgumentException(e.Message);
            }
            catch (FaultException<Exception> e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region DeAllocate licenses from unsupported devices

        public void DeallocateLicensesFromUnsupportedDevices(Guid groupId)
        {
            try
            {
                // The returned bool only sets the audit outcome. The method itself returns
                // nothing, so a false result does not reach the caller.
                var status = this.Proxy.DeallocateLicensesFromUnsupportedDevices(groupId);
                BizLogicMgr.AuditLog.Info("Deallocate licenses from unsupported devices", LogUtils.GetUserName(), LogUtils.GetIPAddress(), status ? AuditLoggingOutcome.Success : AuditLoggingOutcome.Failure);
            }
            catch (FaultException<FaultPermissionDenied> e)
            {
                throw new UnauthorizedAccessException(e.Message);
            }
            catch (FaultException<FaultNotFound> e)
            {
                throw new LocksmithCore.ExceptionNotFound(e.Message);
            }
            catch (FaultException<Exception> e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion


        #region Instant On

        public void UpdateInstantOnSettings(Guid id, IXVEVO.Selbelia.Web.SystemMgmt.InstantOnSettings instantOnSettings)
        {
            try
            {
                 // Adds the ClientId header to the current operation context before the call, so
                 // the request carries it alongside the AccessToken header added by the
                 // constructor.
                 AddClientId();
                Proxy.UpdateInstantOnSettings(id, instantOnSettings.ToBLInstantOnSettings());
                // Logged only after the service call returns; any fault skips this entry.
                BizLogicMgr.AuditLog.Info("InstantOn settings updated", LogUtils.GetUserName(), LogUtils.GetIPAddress(), AuditLoggingOutcome.Success);
            }
            catch (FaultException<FaultPermissionDenied> e)
            {
                throw new UnauthorizedAccessException(e.Message);
            }
            catch (FaultException<FaultInvalidArgument> e)
            {
                throw new ArgumentException(e.Message);
            }
            catch (FaultException<FaultNotFound> e)
            {
                throw new LocksmithCore.ExceptionNotFound(e.Message);
            }
            catch (FaultException<Exception> e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region Private Method(s)
        /// <summary>
        /// Order matters here. The scope must be opened on the new channel before the header is
        /// added, because OutgoingMessageHeaders is read from OperationContext.Current, which the
        /// scope sets. Adding the header earlier would attach it to whatever context was current
        /// before.
        /// </summary>
        private void CreateProxy()
        {
            string token = GetEncryptedToken();

            var binding = CreateClientTcpBinding();
            var factory = new ChannelFactory<ILocksmithService>(binding, address);
            proxy = factory.CreateChannel();

            // Opens the client scope between this class and the server
            Context = new OperationContextScope(Proxy as IContextChannel);

            // Adds an identifier to the client when connecting to the server
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("AccessToken", string.Empty, token));
        }

        // Obtains the current user and returns them in an encrypted string
        private string GetEncryptedToken() => DataProtection.Encrypt(Utility.GetUser(), DataKeys.StaticPassPhrase, DataKeys.StaticSaltValue);

        /// <summary>
        /// Shared by CreateProxy and AddClientId. It sets a one-minute send timeout and
        /// transport-level security, and raises the received-message and string-content limits to
        /// 100,000,000 from the NetTcpBinding defaults so large responses can be received.
        /// </summary>
        private NetTcpBinding CreateClientTcpBinding()
        {
            return new NetTcpBinding()
            {
                SendTimeout = new TimeSpan(0, 1, 0),
                Security =
                {
                    Message =
                    {
                        ClientCredentialType = MessageCredentialType.Windows
                    },
                    Mode = SecurityMode.Transport
                },
                MaxReceivedMessageSize = 100000000,
                ReaderQuotas =
                {
                    MaxStringContentLength = 100000000
                }
            };
        }

        /// <summary>
        /// Reads the client identifier from Utility and appends a ClientId header to
        /// OperationContext.Current. That context is the scope opened in CreateProxy only if no
        /// other scope has been opened on this thread since. Each call appends another header; it
        /// does not replace one added earlier.
        /// </summary>
        private void AddClientId()
        {
            var binding = CreateClientTcpBinding();
            var factory = new ChannelFactory<ILocksmithService>(binding, address);

            string clientId = Utility.GetClientID();

            // Adds an client identifier used to authenicate the request
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("ClientId", string.Empty, clientId));
        }

        #endregion

    }
}
