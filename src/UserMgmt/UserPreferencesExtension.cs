namespace IXVEVO.Selbelia.Web.UserMgmt
{
    using System.Collections.Generic;

    using BusinessObjects;

    /// <summary>
    /// Extension methods for converting between Web and Backend entities of user preferences.
    /// </summary>
    public static class UserPreferencesExtension
    {
        /// <summary>
        /// Converts a <see cref="UserPreferencesVO"/> into the web presentaion object list of <see cref="UserPreference"/>
        /// </summary>
        /// <param name="preferencesVoList">
        /// list of backend user preferences
        /// </param>
        /// <returns>
        /// The list of backend user preferences <see cref="List{T}"/>.
        /// </returns>
        public static List<UserPreference> ToWebUserPreferenceList(this UserPreferencesVO preferencesVoList)
        {
            // Always returns a list, empty when there are no preferences, so the client never gets
            // null.
            var webUserPreferences = new List<UserPreference>();

            // A null or empty preference list both produce an empty result.
            if (preferencesVoList.Preferences != null && preferencesVoList.Preferences.Count > 0)
            {
                foreach (var preferenceVo in preferencesVoList.Preferences)
                {
                    webUserPreferences.Add(preferenceVo.ToWebUserPreference());
                }
            }

            return webUserPreferences;
        }

        /// <summary>
        /// Converts a <see cref="Preference"/> backend object into a web presentation objects <see cref="UserPreference"/>.
        /// </summary>
        /// <param name="preferenceVo">
        /// The preference.
        /// </param>
        /// <returns>
        /// The web user preferences
        /// </returns>
        public static UserPreference ToWebUserPreference(this Preference preferenceVo)
        {
            // Name and value are copied one for one.
            return new UserPreference()
                       {
                           PreferenceName = preferenceVo.PreferenceName,
                           PreferenceValue = preferenceVo.PreferenceValue
                       };
        }

        /// <summary>
        /// Converts a list of web user preferences <see cref="UserPreference"/> into a backend object <see cref="UserPreferencesVO"/>.
        /// </summary>
        /// <param name="userPreferences">
        /// List of user preferences.
        /// </param>
        /// <returns>
        /// The user preferences in backend object form.
        /// </returns>
        public static UserPreferencesVO ToBLPreferenceList(this List<UserPreference> userPreferences)
        {
            // The caller must pass a non-null list; null entries in the list throw when they are
            // read.
            var preferenceVO = new UserPreferencesVO();
            
            preferenceVO.Preferences = new List<Preference>();

            foreach (var userPreference in userPreferences)
            {
                var preference = new Preference()
                                     {
                                         PreferenceName = userPreference.PreferenceName,
                                         PreferenceValue = userPreference.PreferenceValue
                                     };

                preferenceVO.Preferences.Add(preference);
            }

            return preferenceVO;
        }
    }
}
