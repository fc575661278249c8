/*
 * Exposes a PUT endpoint that applies one credential change to a set of devices. The body is
 * null-checked, and its nested Credential is converted with ToLSCredential. The device IDs and the
 * converted request then go to the injected credential manager.
 */
using System.Net.Http;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.CredentialMgmt;
using Microsoft.Practices.Unity.Utility;
using Common;
using System.Web;
using IXVEVO.Selbelia.Web.DeviceMgmt;
using log4net;

namespace IXVEVO.Selbelia.Web.CredentialMgmt
{
    public class DeviceCredentialsController : ApiController
    {
        private readonly ICredentialManager credentialManager;

        public DeviceCredentialsController(ICredentialManager credentialManager)
        {
            this.credentialManager = credentialManager;
        }

        [PublicApi, HttpPut, Route("api/v1/deviceCredentials")]
        public void Put(DeviceCredentials deviceCredentials)
        {
            Guard.ArgumentNotNull(deviceCredentials, "deviceCredentials");
            // A null credential inside the body fails in ToLSCredential's guard; DeviceIds are
            // passed through without any check here.
            credentialManager.UpdateDeviceCredentials(deviceCredentials.DeviceIds, deviceCredentials.credential.ToLSCredential());
        }
    }
}
