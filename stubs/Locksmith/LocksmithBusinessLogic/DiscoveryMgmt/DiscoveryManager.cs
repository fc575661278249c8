// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DiscoveryMgmt), written from its callers in src/.
using System;
using BusinessObjects;

namespace LocksmithBusinessLogic.DiscoveryMgmt
{
    public class DiscoveryManager : IDiscoveryManager
    {
        public ScheduledTaskVO AddDevice(ScheduledTaskVO discoveryTask)
        {
            throw new NotImplementedException();
        }
    }
}
