namespace IXVEVO.Selbelia.Web.Authentication
{
    using System.Security.Principal;

    /// <summary>
    /// Base authentication interface for Windows authentication 
    /// </summary>
    public interface IAuthentication
    {
        /// <summary>
        /// It checks whether the user is a valid user based on the authentication type
        /// </summary>
        /// <param name="userName">The UserName</param>
        /// <param name="password">The password</param>
        /// <param name="windowsIdentity">The windows identity if it is a windows user</param>
        bool LogOn(string userName, string password, out WindowsIdentity windowsIdentity);

        /// <summary>
        /// It clears cookie ands signout from the SSO application
        /// </summary>
        void LogOff();

        /// <summary>
        /// It holds the authentication setting that is read from web.config 
        /// </summary>
        IAuthenticationSettings AuthenticationSettings { get; }
    }

    /// <summary>
    /// Auhentication settings for Windows based authentication and certificate based authentication 
    /// </summary>
    public interface IAuthenticationSettings
    {
        /// <summary>
        /// Authentication settings for Windows authentication
        /// </summary>
        bool IsWindowsAuthenticationEnabled { get; }

        /// <summary>
        /// Authentication settings for certificate based authentication
        /// </summary>
        bool IsHPPAuthenticationEnabled { get; }

        /// <summary>
        /// Property to enable or disable Swagger UI
        /// </summary>
        bool IsApiDocumentationEnabled { get;}

        /// <summary>
        /// The name of the DC
        /// </summary>
        string DomainOrServerName { get; }

        /// <summary>
        /// Distinguish name for supporting DC logon.
        /// </summary>
        string DistinguishedName { get; }
    }
}
