/*
 * Returns the web application's client preferences to callers with read-only permission or higher.
 * They are built from DataConstants on each request.
 */
using System.Net.Http;
using System.Web.Http;
using log4net;
using IXVEVO.Selbelia.Web.Common;

namespace IXVEVO.Selbelia.Web.Preferences
{
    public class PreferencesController : ApiController
    {
        /// <summary>
        /// Get the web application preferences
        /// </summary>
        [Route("api/v1/preferences")]
        [IXVEVO.Selbelia.Web.Authentication.RequirePermission(global::Common.PermissionsType.ReadOnly)]
        [HttpGet]
        public Preferences Get()
        {
            // The timeout comes from the constant named in minutes, and the upload limit comes
            // from the one named in bytes.
            var preferences = new Preferences {
                ClientIdleTimeout = DataConstants.ClientIdleTimeInMins,
                EnableClientIdleTimeOut = DataConstants.EnableClientIdleTimeOut,
                MaxFileUploadSize = DataConstants.MaxFileUploadSizeInBytes
            };

            return preferences;
        }
    }
}
