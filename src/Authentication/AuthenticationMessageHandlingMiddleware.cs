/*
 * Runs the rest of the pipeline first, then inspects the finished response. A 400 answer that
 * carries an X-Challenge header gets the status code named in that header.
 * SimpleAuthorizationServerProvider sets this header to "401" or "403" when it rejects a login.
 */
using Common.LocksmithLog;
using Microsoft.Owin;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public class AuthenticationMessageHandlingMiddleware : OwinMiddleware
    {
        public const string OwinChallengeFlag = "X-Challenge";


        public AuthenticationMessageHandlingMiddleware(OwinMiddleware next)
            : base(next)
        {
        }

        public override async Task Invoke(IOwinContext context)
        {
            await Next.Invoke(context);
            if (context.Response.StatusCode == 400 && context.Response.Headers.ContainsKey(OwinChallengeFlag))
            {
                var authResponse = context.Response.Headers.GetValues(OwinChallengeFlag);
                context.Response.StatusCode = Convert.ToInt16(authResponse.FirstOrDefault());
                // Removing the header keeps the internal flag out of the response the client sees.
                context.Response.Headers.Remove(OwinChallengeFlag);
            }
        }
    }
}
