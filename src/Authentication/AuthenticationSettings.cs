/*
 * Supplies authentication switches and directory settings through IAuthenticationSettings, backed
 * by static fields. Every construction copies four of them from DataConstants, so all instances
 * share the values of the most recent construction. The HPP flag is not assigned there and keeps
 * its initial true.
 */
using Common.LocksmithLog;
using IXVEVO.Selbelia.Web.Common;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public sealed class AuthenticationSettings : IAuthenticationSettings
    {
        static bool isHPPAuthEnabled = true;

        /// <summary>
        /// These are explicit interface implementations, so the values are readable only through an
        /// IAuthenticationSettings reference, not through the class type.
        /// </summary>
        bool IAuthenticationSettings.IsHPPAuthenticationEnabled
        {
            get
            {
                return isHPPAuthEnabled;
            }
        }

        static bool isWindowsAuthEnabled = true;

        bool IAuthenticationSettings.IsWindowsAuthenticationEnabled
        {
            get
            {
                return isWindowsAuthEnabled;
            }
        }

        static bool isApiDocumentationEnabled = true;

        bool IAuthenticationSettings.IsApiDocumentationEnabled
        {
            get
            {
                return isApiDocumentationEnabled;
            }
        }

        /// <summary>
        /// Stays empty until an instance has been constructed.
        /// </summary>
        static string domainOrServerName = string.Empty;
        string IAuthenticationSettings.DomainOrServerName
        {
            get
            {
                return domainOrServerName;
            }
        }

        static string distinguishedName = string.Empty;
        string IAuthenticationSettings.DistinguishedName
        {
            get
            {
                return distinguishedName;
            }
        }

        public AuthenticationSettings()
        {
            isWindowsAuthEnabled = DataConstants.WindowsAuthenticationEnabled; ;
            isApiDocumentationEnabled = DataConstants.EnableApiDocumentation;
            domainOrServerName = DataConstants.DomainOrServerName;
            distinguishedName = DataConstants.DistinguishedName;
        }
    }
}
