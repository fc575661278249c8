// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DiscoveryMgmt), written from its callers in src/.
using BusinessObjects;

namespace LocksmithBusinessLogic.DiscoveryMgmt
{
    public interface IDiscoveryManager
    {
        ScheduledTaskVO AddDevice(ScheduledTaskVO discoveryTask);
    }
}
