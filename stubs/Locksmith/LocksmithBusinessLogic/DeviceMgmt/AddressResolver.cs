// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DeviceMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;

namespace LocksmithBusinessLogic.DeviceMgmt
{
    public class AddressResolver : IResolveAddress
    {
        public List<AddressDetails> ResolveAddresses(List<AddressDetails> addresses)
        {
            throw new NotImplementedException();
        }
    }
}
