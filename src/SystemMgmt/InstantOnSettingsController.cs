/*
 * Web API controller for Instant On settings. GET converts each record from the injected manager
 * to the web model. PUT goes through the Locksmith service instead, after a license check and
 * field validation.
 */
using LocksmithBusinessLogic.SystemMgmt;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System;
using Microsoft.Practices.Unity.Utility;
using IXVEVO.Selbelia.Web.Authentication;
using Common;
using IXVEVO.Selbelia.Web.ServiceProxy;
using IXVEVO.Selbelia.Web.LicenseMgmt;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    public class InstantOnSettingsController : ApiController
    {
        private readonly IInstantOnSettings instantOnSettingsManager;

        public InstantOnSettingsController(IInstantOnSettings instantOnSettingsManager)
        {
            this.instantOnSettingsManager = instantOnSettingsManager;
        }

        [Route("api/v1/instantOnSettings")]
        [HttpGet]
        public IEnumerable<InstantOnSettings> Get()
        {
            var InstantOnSettingsList = instantOnSettingsManager.GetInstantOnSettings();
            return InstantOnSettingsList.Select(instantOnSettings => instantOnSettings.ToWebInstantOnSettings());
        }

        [Route("api/v1/instantOnSettings/{id:guid}")]
        [HttpPut]
        public void Put(Guid id, InstantOnSettings instantOnSettings)
        {
            Guard.ArgumentNotNull(instantOnSettings, "InstantOnSettings");
            LicenseDetails webLicenseDetail = null;
            // Each LocksmithServiceClient opens its own operation scope, so the first client is
            // disposed before the second is created and the scopes never overlap.
            using (var service = new LocksmithServiceClient())
            {
                webLicenseDetail = service.GetLicenseDetails();
            }
            // The license check runs before validation and for every request, including one that
            // turns the feature off, so with an Inactive license every update is rejected.
            if (webLicenseDetail.LicenseType == LicenseType.Inactive)
            {
                throw new UnauthorizedAccessException("Doesn't have license to enable Instant on feature.");
            }
            // Throws ArgumentException when enabling with an incomplete authentication setup;
            // nothing is sent to the service in that case.
            InstantOnSettingsValidation.ValidateInstantOnSettings(instantOnSettings);
            using (var service = new LocksmithServiceClient())
            {
                service.UpdateInstantOnSettings(id, instantOnSettings);
            }
        }
    }
}
