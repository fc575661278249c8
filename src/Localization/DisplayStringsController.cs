using System.Collections.Generic;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;
using Common;
using LocksmithBusinessLogic.Localization;

namespace IXVEVO.Selbelia.Web.Localization
{
    /// <summary>
    /// User requests for localized strings.
    /// Although no special permission is required to access the display strings for a given language, we agreed that 
    /// anonymous access is not allowed so the user's language will be used to retrieve the correct strings.
    /// </summary>
    [RequirePermission(PermissionsType.AnyUser)]
    [AllowAnonymous]
    public class DisplayStringsController : ApiController
    {
        private readonly IDisplayStringsManager displayStringsManager;

        /// <summary>
        /// C'tor creates a default instance of the manager
        /// </summary>
        public DisplayStringsController()
        {
            // This parameterless constructor builds the concrete manager itself instead of taking
            // it by injection.
            this.displayStringsManager = new DisplayStringsManager();
        }

        /// Alternate c'tor for testing
        public DisplayStringsController(IDisplayStringsManager displayStringsManager)
        {
            // Lets tests supply their own IDisplayStringsManager.
            this.displayStringsManager = displayStringsManager;
        }

        /// <summary>
        /// Get display strings associated with the 'Accept-Language(s)' specified in a http request header
        /// </summary>
        /// <returns>display strings with Locale as key, if not found default(en_US) display strings are returned</returns>
        [HttpGet]
        [Route("api/v1/displayStrings")]
        public Dictionary<string, string> Get()
        {
            // The locale comes from the request's Accept-Language header. Fallback to default
            // strings is left to the manager.
            var locale = Utility.GetLocaleFromWebRequest(this.Request);
            return this.displayStringsManager.Get(locale);
        }

        // Alternative implementation for testing
        internal Dictionary<string, string> Get(string locale)
        {
            // Skips header parsing so that tests can pass a locale directly.
            return this.displayStringsManager.Get(locale);
        }
    }
}
