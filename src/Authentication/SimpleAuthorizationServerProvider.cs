using System.Threading.Tasks;
using Microsoft.Owin.Security.OAuth;
using System.Security.Principal;
using System.Security.Claims;
using System.Collections.Generic;
using System.Linq;
using LocksmithBusinessLogic;
using System;
using Common;
using Common.LocksmithLog;
using Common.AuditLogging;
using LocksmithBusinessLogic.Authentication;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public class SimpleAuthorizationServerProvider : OAuthAuthorizationServerProvider
    {
        private IAuthentication _authentication;

        public SimpleAuthorizationServerProvider(IAuthentication authentication)
        {
            _authentication = authentication;
        }

        /// <summary>
        /// These header values are read back by the middleware and converted into the response
        /// status code.
        /// </summary>
        private string[] ForbiddenError = { "403" };
        private string[] AuthenticationError = { "401" };
        private const string OwinChallengeFlag = "X-Challenge";

        public override async Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            // Accepts every client without checking a client id or secret.
            context.Validated();
        }

        public override async Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            bool bLoginRet = false;
            string userRole = string.Empty;
            string userName = string.Empty;
            WindowsIdentity windowsIdentity = null;
            WebLogger.Debug("SimpleAuthorizationServerProvider - Method = GrantResourceOwnerCredentials - LogOn started.");
            // Names without a backslash, such as "jdoe", are rejected before any logon attempt, so
            // the logon call from here always gets a domain part.
            if (!context.UserName.Contains("\\"))
            {
                context.Rejected();
                return;
            }

            bLoginRet = _authentication.LogOn(context.UserName, context.Password, out windowsIdentity);
            WebLogger.Debug(string.Format("SimpleAuthorizationServerProvider - Method = GrantResourceOwnerCredentials - LogOn for User: {0} is Valid = {1}.", context.UserName, bLoginRet));
            if (!bLoginRet)
            {
                // A wrong password ends as a 401 once the middleware rewrites the rejection.
                context.Response.Headers.Add(OwinChallengeFlag, AuthenticationError);
                context.Rejected();
                BizLogicMgr.AuditLog.Error("User failed to login: Incorrect username or password", context.UserName, LogUtils.GetIPAddress(false), AuditLoggingOutcome.Failure);
                return;
            }

            ClaimsIdentity identity = FindUserRole(context, windowsIdentity, out userRole);

            // An authenticated user who is in none of the mapped groups gets 403 instead of a
            // token.
            if (string.IsNullOrEmpty(userRole))
            {
                context.SetError("Autorization Error", "Forbidden!");
                context.Response.Headers.Add(OwinChallengeFlag, ForbiddenError);
                context.Rejected();
                return;
            }
            context.Validated(identity);
            // Used only for the audit entry: "corp\John" is logged as "CORP\john". With more than
            // one backslash, only the first two parts are used.
            string[] parameters = context.UserName.Split('\\');
            string userDomain = parameters[0];
            string userLogin = parameters[1];
            userDomain = userDomain.ToUpper();
            userLogin = userLogin.ToLower();
            userName = userDomain + "\\" + userLogin;
            BizLogicMgr.AuditLog.Info("User logged in", userName, LogUtils.GetIPAddress(false), AuditLoggingOutcome.Success);
        }

        public override Task TokenEndpoint(OAuthTokenEndpointContext context)
        {
            string role = string.Empty;
            IEnumerable<Claim> claims = context.Identity.Claims;
            // If more than one role claim exists, the last one wins.
            foreach (Claim claimKey in claims)
            {
                if (claimKey.Type.Equals("role"))
                {
                    role = claimKey.Value;
                }
            }
            context.AdditionalResponseParameters.Add("role", role);

            return base.TokenEndpoint(context);
        }

        private ClaimsIdentity FindUserRole(OAuthGrantResourceOwnerCredentialsContext context, WindowsIdentity windowsIdentity, out string userRole)
        {
            // A non-empty authentication type makes the identity report IsAuthenticated, which the
            // filters and attributes here test.
            var identity = new ClaimsIdentity(context.Options.AuthenticationType);
            identity.AddClaim(new Claim("subject", context.UserName));

            System.Security.Principal.WindowsPrincipal windowPrincipal = new System.Security.Principal.WindowsPrincipal(windowsIdentity);

            // Checks run in order and the first match wins. Built-in Administrators, then the
            // MIVITEC group, map to "Administrator"; MIVITEC_GUEST maps to "Guest"; anything else
            // yields an empty role.
            if (windowPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
            {
                userRole = "Administrator";
            }
            else if (windowPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator) || windowPrincipal.IsInRole("MIVITEC"))
            {
                userRole = "Administrator";
            }
            else if (windowPrincipal.IsInRole("MIVITEC_GUEST"))
            {
                userRole = "Guest";
            }
            else
            {
                userRole = string.Empty;
            }

            identity.AddClaim(new Claim("role", userRole));
            return identity;
        }
    }
}
