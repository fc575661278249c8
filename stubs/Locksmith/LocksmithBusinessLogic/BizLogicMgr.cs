// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
namespace LocksmithBusinessLogic
{
    /// <summary>
    /// Process-wide facade that the web start-up initialises (BussinessLogicInstanceCreator).
    /// </summary>
    public class BizLogicMgr
    {
        private static readonly BizLogicMgr instance = new BizLogicMgr();
        private static readonly AuditLogger auditLog = new AuditLogger();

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

            // LOCKSMITH SERVICE: host the ILocksmithService stand-in here, in-process, at
            // net.tcp://localhost:8003/LocksmithService/ over the same store (see DESIGN.md).

            this.ServerConfigSuccessfullyInitialized = true;
        }
    }
}
