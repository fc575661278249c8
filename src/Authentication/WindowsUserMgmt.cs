/*
 * Validates Windows credentials by calling a logon API and, on success, returns a WindowsIdentity
 * built from the logon token. The user name is split into domain and login. "." and "localhost"
 * are mapped to this machine's name, and a bare login is checked against the local machine.
 */
using System;
using Common.LocksmithLog;
using System.Security.Principal;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public class WindowsUserMgmt : IUserMgmt
    {
        public bool ValidateUser(string userName, string password, IAuthenticationSettings authenticationSettings, out WindowsIdentity winIdentity)
        {
            winIdentity = null;
            string logonUserName = userName;
            string machineDomain = Environment.MachineName;

            // Examples: "corp\jdoe" logs on jdoe in corp; "localhost\admin" and ".\admin" log on
            // admin on this machine; "jdoe" keeps the machine name as the domain.
            if (userName.Contains("\\"))
            {
                string[] parameters = userName.Split('\\');
                if (parameters.Length >= 2)
                {
                    if (parameters[0] == "." || parameters[0].ToLower() == "localhost")
                    {
                        parameters[0] = Environment.MachineName;
                    }
                    machineDomain = parameters[0];
                    logonUserName = parameters[1];

                }
            }

            bool bRet = false;
            WebLogger.Debug(String.Format("WindowsUserMgmt - Method = ValidateUser - user validation started. Credential provided : Username = {0}.", userName));
            try
            {

                IntPtr ptr = IntPtr.Zero;
                bRet = WinAPIs.LogonUser(logonUserName, machineDomain, password, 3, 0, out ptr);
                if (bRet)
                {
                    winIdentity = new WindowsIdentity(ptr);
                    // The identity is built from the handle before the handle is closed, and this
                    // order matters.
                    WinAPIs.CloseHandle(ptr);
                    ptr = IntPtr.Zero;
                    return bRet;
                }
                
                WebLogger.Debug(String.Format("WindowsUserMgmt - Method = ValidateUser. Credential provided : Username = {0} Domain = {1} is Valid = {2}.", logonUserName, machineDomain, bRet));
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the method returns the bRet reached so far.
                WebLogger.Error(String.Format("Exception in WindowsUserMgmt Impersonation  :  User={1}, Exception={2}", "ValidateUser", userName, ex.Message), ex);
            }
            return bRet;
        }
    }
}
