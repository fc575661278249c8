// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
namespace LocksmithBusinessLogic
{
    /// <summary>
    /// The in-memory store that stands in for the product database, one per process. Each manager
    /// adds its collections in its own partial file and touches them only under <see cref="Sync"/>.
    /// </summary>
    public static partial class Store
    {
        public static readonly object Sync = new object();
    }
}
