// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DeviceMgmt), written from its callers in src/.
using System.Collections.Generic;

namespace LocksmithBusinessLogic.DeviceMgmt
{
    public interface IResolveAddress
    {
        List<AddressDetails> ResolveAddresses(List<AddressDetails> addresses);
    }
}
