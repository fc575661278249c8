/*
 * Serves the global credentials on one route. GET reads them from the injected credential manager
 * and converts them with ToWebCredential, so clients see set flags rather than secrets. PUT
 * null-checks the body, converts it with ToLSCredential and saves it through the same manager.
 */
using System.Net.Http;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.CredentialMgmt;
using Microsoft.Practices.Unity.Utility;
using Common;
using BusinessObjects;
using log4net;
namespace IXVEVO.Selbelia.Web.CredentialMgmt
{
    public class GlobalCrendentialsController : ApiController
    {
        private readonly ICredentialManager credentialManager;

        public GlobalCrendentialsController(ICredentialManager credentialManager)
        {
            this.credentialManager = credentialManager;
        }

        [HttpGet, Route("api/v1/globalCredentials"), PublicApi]
        public Credential Get()
        {
            CredentialsSetRequestVO credentials = credentialManager.GetGlobalCredentials();
            // If the manager returns null, ToWebCredential returns null, and the response carries
            // no credential.
            return credentials.ToWebCredential();
        }

        [HttpPut, PublicApi, Route("api/v1/globalCredentials")]
        public void Put(Credential credential)
        {
            Guard.ArgumentNotNull(credential, "credential");
            credentialManager.UpdateGlobalCredentials(credential.ToLSCredential());
        }
        
    }
}
