namespace IXVEVO.Selbelia.Web.UserMgmt
{
    using System.Collections.Generic;
    using System.Web.Http;

    using LocksmithBusinessLogic.UserMgmt;

    using Microsoft.Practices.Unity.Utility;

    /// <summary>
    /// The user preferences controller.
    /// </summary>
    public class UserPreferencesController : ApiController
    {
        private readonly IUser user;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferencesController"/> class. 
        /// </summary>
        /// <param name="user">
        /// The IUser implementation instance.
        /// </param>
        public UserPreferencesController(IUser user)
        {
            // Supplied through the constructor by the dependency resolver.
            this.user = user;
        }

        /// <summary>
        /// Updates a list of user preferences. 
        /// </summary>
        /// <param name="userPreferences">
        /// The user preferences.
        /// </param>
        [HttpPut]
        [Route("api/v1/userPreferences")]
        public void Put(List<UserPreference> userPreferences)
        {
            Guard.ArgumentNotNull(userPreferences, "userPreferences");

            // Preferences are always stored against the signed-in user, never against a user named
            // in the body.
            this.user.UpdatePreferences(Utility.GetUser(), userPreferences.ToBLPreferenceList());
        }

        /// <summary>
        /// Creates a list of user prefrences
        /// </summary>
        /// <param name="userPreference">
        /// The user preference.
        /// </param>
        [HttpPost]
        [Route("api/v1/userPreferences")]
        public void Post(List<UserPreference> userPreference)
        {
            Guard.ArgumentNotNull(userPreference, "userPreferences");

            // An empty list passes the null check and is forwarded as an empty set of preferences.
            this.user.CreatePreferences(Utility.GetUser(), userPreference.ToBLPreferenceList());
        }

        /// <summary>
        /// Gets the list of user preferences. 
        /// </summary>
        /// <returns>
        /// The list of user prerefences.
        /// </returns>
        [Route("api/v1/userPreferences")]
        [HttpGet]
        public List<UserPreference> Get()
        {
            // Reads the signed-in user's preferences only; GetUser throws when the request has no
            // subject claim.
            var preferences = this.user.GetPreferences(Utility.GetUser());
            return preferences.ToWebUserPreferenceList();
        }
    }
}
