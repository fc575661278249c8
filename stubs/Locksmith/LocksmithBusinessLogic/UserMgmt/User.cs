// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.UserMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;

namespace LocksmithBusinessLogic.UserMgmt
{
    /// <summary>
    /// Preferences kept per user name (case-insensitive): create replaces the user's set, update sets
    /// the given names and keeps the others.
    /// </summary>
    public class User : IUser
    {
        public UserPreferencesVO GetPreferences(string user)
        {
            List<Preference> preferences;
            lock (Store.Sync)
            {
                Store.UserPreferences.TryGetValue(user ?? string.Empty, out preferences);
                return new UserPreferencesVO { Preferences = preferences == null ? new List<Preference>() : preferences.Select(Copy).ToList() };
            }
        }

        public void CreatePreferences(string user, UserPreferencesVO preferences)
        {
            Save(user, preferences, true);
        }

        public void UpdatePreferences(string user, UserPreferencesVO preferences)
        {
            Save(user, preferences, false);
        }

        private static void Save(string user, UserPreferencesVO preferences, bool replace)
        {
            if (string.IsNullOrEmpty(user))
            {
                throw new ArgumentException("A user is required.", "user");
            }

            if (preferences == null || preferences.Preferences == null || preferences.Preferences.Contains(null))
            {
                throw new ArgumentNullException("preferences");
            }

            lock (Store.Sync)
            {
                List<Preference> kept;
                if (replace || !Store.UserPreferences.TryGetValue(user, out kept))
                {
                    kept = new List<Preference>();
                }

                foreach (var preference in preferences.Preferences)
                {
                    kept.RemoveAll(p => p.PreferenceName == preference.PreferenceName);
                    kept.Add(Copy(preference));
                }

                Store.UserPreferences[user] = kept;
            }
        }

        private static Preference Copy(Preference preference)
        {
            return new Preference { PreferenceName = preference.PreferenceName, PreferenceValue = preference.PreferenceValue };
        }
    }
}
