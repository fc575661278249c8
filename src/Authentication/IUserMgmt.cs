namespace IXVEVO.Selbelia.Web.Authentication
{
    using System.Security.Principal;

    /// <summary>
    /// Checks a user's credentials against the given settings; when it returns true,
    /// windowsIdentity holds the signed-in Windows identity.
    /// </summary>
    public interface IUserMgmt
    {
        /// <summary>
        /// Method validates if the user is a valid user.
        /// </summary>
        bool ValidateUser(string userName, string password, IAuthenticationSettings authenticationSettings, out WindowsIdentity windowsIdentity);
    }
}
