// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.UserMgmt), written from its callers in src/.
using System;
using BusinessObjects;

namespace LocksmithBusinessLogic.UserMgmt
{
    public class User : IUser
    {
        public UserPreferencesVO GetPreferences(string user)
        {
            throw new NotImplementedException();
        }

        public void CreatePreferences(string user, UserPreferencesVO preferences)
        {
            throw new NotImplementedException();
        }

        public void UpdatePreferences(string user, UserPreferencesVO preferences)
        {
            throw new NotImplementedException();
        }
    }
}
