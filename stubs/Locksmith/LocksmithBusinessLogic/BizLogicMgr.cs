// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
using System;
using System.ServiceModel;
using LocksmithBusinessLogic.LocksmithService;

namespace LocksmithBusinessLogic
{
    /// <summary>
    /// Process-wide facade that the web start-up initialises (BussinessLogicInstanceCreator).
    /// </summary>
    public class BizLogicMgr
    {
        private static readonly BizLogicMgr instance = new BizLogicMgr();
        private static readonly AuditLogger auditLog = new AuditLogger();
        private static ServiceHost serviceHost;

        private BizLogicMgr()
        {
        }

        public static BizLogicMgr Instance
        {
            get { return instance; }
        }

        public static AuditLogger AuditLog
        {
            get { return auditLog; }
        }

        public bool ServerConfigSuccessfullyInitialized { get; private set; }

        // The store is in memory, so nothing sets this; the web start-up reads and clears it.
        public bool HasCriticalDBError { get; set; }

        /// <summary>
        /// Called under a lock by the web start-up until it succeeds.
        /// </summary>
        public void Init()
        {
            if (this.ServerConfigSuccessfullyInitialized)
            {
                return;
            }

            // The Locksmith service, in-process over the same store, once per app domain; it is closed
            // when the domain unloads so that a new domain of the host can listen again. Mono does not
            // enforce the binding's Windows transport security, so it listens on loopback only.
            if (serviceHost == null)
            {
                var host = new ServiceHost(new LocksmithServiceImpl());
                host.AddServiceEndpoint(typeof(ILocksmithService), LocksmithServiceImpl.CreateBinding(), "net.tcp://localhost:8003/LocksmithService/")
                    .ListenUri = new Uri("net.tcp://127.0.0.1:8003/LocksmithService/");
                host.Open();
                AppDomain.CurrentDomain.DomainUnload += (sender, e) => host.Abort();
                serviceHost = host;
            }

            this.ServerConfigSuccessfullyInitialized = true;
        }
    }
}
