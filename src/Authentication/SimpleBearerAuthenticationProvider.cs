/*
 * OAuth bearer provider whose two overrides only call the base implementations, so bearer token
 * handling behaves as in the default OWIN provider.
 */
using System.Web;
using Microsoft.Owin.Security.OAuth;
using Common.LocksmithLog;
using System.Threading.Tasks;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public class SimpleBearerAuthenticationProvider : OAuthBearerAuthenticationProvider 
    {
        public override Task RequestToken(Microsoft.Owin.Security.OAuth.OAuthRequestTokenContext context)
        {
            return base.RequestToken(context);
        }

        public override Task ValidateIdentity(Microsoft.Owin.Security.OAuth.OAuthValidateIdentityContext context)
       {
               return base.ValidateIdentity(context);
       }

        }
}
