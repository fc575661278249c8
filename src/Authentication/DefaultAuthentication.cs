/*
 * Logs users on according to the injected settings. With Windows authentication on, the
 * credentials go to the user-management validator, which also supplies the Windows identity.
 * Otherwise, including when only HPP authentication is on, LogOn returns false with a null
 * identity. LogOff does nothing.
 */
using Common.LocksmithLog;
using System.Security.Principal;
using IXVEVO.Selbelia.Web.Common;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public class DefaultAuthentication : IAuthentication
    {
        private IUserMgmt _userMgmt;

        private IAuthenticationSettings _authenticationSettings;
        public IAuthenticationSettings AuthenticationSettings
        {
            get 
            {
                return _authenticationSettings;
            }
        }

        public DefaultAuthentication(IUserMgmt userMgmt, IAuthenticationSettings authenticationSettings)
        {
            _userMgmt = userMgmt;
            _authenticationSettings = authenticationSettings;
        }

        public bool LogOn(string userName, string password, out WindowsIdentity windowsIdentity)
        {
            bool bRet = false;
            // Cleared first so the out value is null on every path where validation does not run.
            windowsIdentity = null;
            if (_authenticationSettings.IsWindowsAuthenticationEnabled)
            {
                bRet = _userMgmt.ValidateUser(userName, password, _authenticationSettings, out windowsIdentity);
            }
            else if (_authenticationSettings.IsHPPAuthenticationEnabled)
            {
            }
            return bRet;
        }

        public void LogOff()
        {
        }
    }
}
