/*
 * Web API controller that exposes application settings. GET returns every settings record
 * converted to the web model. PUT converts the request body and passes it, with the route id, to
 * the injected manager.
 */
using LocksmithBusinessLogic.SystemMgmt;
using IXVEVO.Selbelia.Web.Authentication;
using System.Collections.Generic;
using System.Web.Http;
using System.Linq;

using System;
using Microsoft.Practices.Unity.Utility;
namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    public class AppSettingsController : ApiController
    {
        private readonly IAppSettingsManager appSettingsManager;
        public AppSettingsController(IAppSettingsManager appSettingsManager)
        {
            this.appSettingsManager = appSettingsManager;
        }


        /// <summary>
        /// Gets app settings
        /// </summary>
        [Route("api/v1/appSettings")]
        [HttpGet]
        public IEnumerable<AppSettings> Get()
        {
            var appSettings = appSettingsManager.GetAppSettings();
            // Select is lazy, so the conversion runs when the result is enumerated during
            // serialization.
            return appSettings.Select(appSetting => appSetting.ToWebAppSettings());
        }


        /// <summary>
        /// Updates app settings
        /// </summary>
        [HttpPut]
        [Route("api/v1/appSettings/{id:guid}")]
        public void Put(Guid id, AppSettings appSettings)
        {
            // Throws ArgumentNullException when the body is missing or cannot be bound.
            Guard.ArgumentNotNull(appSettings, "appSettings");
            // The id comes only from the route, since ToBLAppSettings does not copy Id.
            appSettingsManager.UpdateAppSettings(id, appSettings.ToBLAppSettings());
            return;
        }
    }
}
