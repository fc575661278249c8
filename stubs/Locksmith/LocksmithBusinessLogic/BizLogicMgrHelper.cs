// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
namespace LocksmithBusinessLogic
{
    public class BizLogicMgrHelper
    {
        /// <summary>
        /// Throws when the database cannot be reached. The store is in memory, so it always succeeds.
        /// </summary>
        public void TestDBConnection()
        {
            lock (Store.Sync)
            {
            }
        }
    }
}
