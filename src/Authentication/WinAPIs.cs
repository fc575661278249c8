namespace IXVEVO.Selbelia.Web.Authentication
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Principal;

    /// <summary>
    /// This class holds the API functions which are used in Windows authentication
    /// </summary>
    public static class WinAPIs
    {
        /// <summary>
        /// Creates a primary token based on Username and password
        /// </summary>
        /// <param name="lpszUsername">The User name</param>
        /// <param name="lpszDomain">The domain name, for Workgroup name is not required</param>
        /// <param name="lpszPassword">The user password</param>
        /// <param name="dwLogonType">The logontype</param>
        /// <param name="dwLogonProvider">The type of logon to create</param>
        /// <param name="phToken">The primary token</param>
        /// <returns>Returns whether the logon is successfull or not</returns>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        /// <summary>
        /// Closes the Open Object handle based on the open handler
        /// </summary>
        /// <returns>Retruns whether the handler is closed or not</returns>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);
    }
}
