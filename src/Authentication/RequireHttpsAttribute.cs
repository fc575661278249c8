/*
 * Web API authorization attribute that answers any non-HTTPS request with 403 and the reason
 * phrase "HTTPS Required". HTTPS requests get the ordinary AuthorizeAttribute check.
 */
using System;
using Common.LocksmithLog;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public class RequireHttpsAttribute : AuthorizeAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            if (actionContext.Request.RequestUri.Scheme != Uri.UriSchemeHttps)
            {
                actionContext.Response = new HttpResponseMessage(HttpStatusCode.Forbidden)
                {
                    ReasonPhrase = "HTTPS Required"
                };
                // Setting Response here short-circuits the pipeline before the action runs.
                actionContext.Response.RequestMessage = actionContext.Request;
            }
            else
            {
                base.OnAuthorization(actionContext);
            }
        }
    }
}
