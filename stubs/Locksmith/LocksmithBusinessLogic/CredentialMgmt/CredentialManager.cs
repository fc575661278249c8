// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.CredentialMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.CredentialMgmt
{
    public class CredentialManager : ICredentialManager
    {
        public CredentialsSetRequestVO GetGlobalCredentials()
        {
            throw new NotImplementedException();
        }

        public void UpdateGlobalCredentials(CredentialsSetRequestVO credentials)
        {
            throw new NotImplementedException();
        }

        public void UpdateDeviceCredentials(List<Guid> deviceIds, CredentialsSetRequestVO credentials)
        {
            throw new NotImplementedException();
        }
    }
}
