// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.UserMgmt), written from its callers in src/.
using BusinessObjects;

namespace LocksmithBusinessLogic.UserMgmt
{
    /// <summary>
    /// Preferences of a user (the signed-in user's name).
    /// </summary>
    public interface IUser
    {
        UserPreferencesVO GetPreferences(string user);

        void CreatePreferences(string user, UserPreferencesVO preferences);

        void UpdatePreferences(string user, UserPreferencesVO preferences);
    }
}
