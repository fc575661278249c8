// Stand-in for the product's BusinessObjects library, written from its callers in src/.
using System.Collections.Generic;

namespace BusinessObjects
{
    public class UserPreferencesVO
    {
        public List<Preference> Preferences { get; set; }
    }

    public class Preference
    {
        public Common.PreferenceName PreferenceName { get; set; }
        public Common.PreferenceValue PreferenceValue { get; set; }
    }
}
