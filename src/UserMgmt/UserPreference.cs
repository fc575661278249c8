namespace IXVEVO.Selbelia.Web.UserMgmt
{
    using System.Runtime.Serialization;

    using global::Common;

    /// <summary>
    /// The user preference web object.
    /// </summary>
    [DataContract]
    public class UserPreference
    {
        /// <summary>
        /// Gets the user preference name. 
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        public PreferenceName PreferenceName { get; internal set; }

        /// <summary>
        /// Gets the user preference value.
        /// </summary>
        [DataMember]
        public PreferenceValue PreferenceValue { get; internal set; }
    }
}
