/*
 * Builds the OWIN pipeline from the shared Web API container: a custom middleware first, then an
 * OAuth authorization server answering at the token URL, then bearer authentication. The same
 * access-token provider instance goes to the server that issues tokens and to the bearer layer
 * that reads them back.
 */
using System;
using IXVEVO.Selbelia.Web;
using IXVEVO.Selbelia.Web.Authentication;
using IXVEVO.Selbelia.Web.Common;
using Microsoft.Owin;
using Microsoft.Owin.Security.OAuth;
using Owin;
using Unity;

[assembly: OwinStartup(typeof(Startup))]

namespace IXVEVO.Selbelia.Web
{
    /// <summary>
    /// OWIN start: sign-in at the token endpoint and bearer tokens on every request.
    /// </summary>
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            var container = WebApiConfig.Container;
            var accessTokenProvider = container.Resolve<AccessAuthenticationTokenProvider>();
            // OWIN runs middleware in the order it is added, so this one sees each request before
            // the token endpoint and bearer authentication do.
            app.Use<AuthenticationMessageHandlingMiddleware>();
            app.UseOAuthAuthorizationServer(new OAuthAuthorizationServerOptions
            {
                TokenEndpointPath = new PathString(DataConstants.TokenUrl),
                Provider = container.Resolve<SimpleAuthorizationServerProvider>(),
                AccessTokenProvider = accessTokenProvider,
                RefreshTokenProvider = container.Resolve<RefreshAuthenticationTokenProvider>(),
                AccessTokenExpireTimeSpan = TimeSpan.FromMinutes(DataConstants.AccessTokenExpiryTimeInMins)
            });
            app.UseOAuthBearerAuthentication(new OAuthBearerAuthenticationOptions
            {
                Provider = new SimpleBearerAuthenticationProvider(),
                AccessTokenProvider = accessTokenProvider
            });
        }
    }
}
