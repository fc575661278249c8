// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.CredentialMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.CredentialMgmt
{
    public interface ICredentialManager
    {
        CredentialsSetRequestVO GetGlobalCredentials();

        void UpdateGlobalCredentials(CredentialsSetRequestVO credentials);

        void UpdateDeviceCredentials(List<Guid> deviceIds, CredentialsSetRequestVO credentials);
    }
}
