// Stands in for Katana's Microsoft.Owin.Security.OAuth: the token endpoint (password and refresh_token grants), bearer authentication, their options, providers and contexts.
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin.Security.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Owin.Security.OAuth
{
    public class OAuthAuthorizationServerOptions
    {
        public string AuthenticationType { get; set; } = "Bearer";

        public PathString TokenEndpointPath { get; set; }

        public OAuthAuthorizationServerProvider Provider { get; set; } = new OAuthAuthorizationServerProvider();

        public IAuthenticationTokenProvider AccessTokenProvider { get; set; }

        public IAuthenticationTokenProvider RefreshTokenProvider { get; set; }

        /// <summary>
        /// In this stub the default format protects with a key drawn at random once per process, so
        /// tokens issued before a restart or by another server do not unprotect. Katana leaves this
        /// option null, and its middleware then builds the format from the app's data protector,
        /// which under System.Web is based on the machine key.
        /// </summary>
        public ISecureDataFormat<AuthenticationTicket> AccessTokenFormat { get; set; } = new TicketDataFormat("Access_Token");

        public ISecureDataFormat<AuthenticationTicket> RefreshTokenFormat { get; set; } = new TicketDataFormat("Refresh_Token");

        public TimeSpan AccessTokenExpireTimeSpan { get; set; } = TimeSpan.FromMinutes(20);

        /// <summary>When false, the token endpoint answers 400 invalid_request to plain HTTP.</summary>
        public bool AllowInsecureHttp { get; set; }
    }

    public class OAuthBearerAuthenticationOptions
    {
        public string AuthenticationType { get; set; } = "Bearer";

        public OAuthBearerAuthenticationProvider Provider { get; set; } = new OAuthBearerAuthenticationProvider();

        public IAuthenticationTokenProvider AccessTokenProvider { get; set; }

        /// <summary>Must match the server's AccessTokenFormat; the default one does (same purpose, same process key).</summary>
        public ISecureDataFormat<AuthenticationTicket> AccessTokenFormat { get; set; } = new TicketDataFormat("Access_Token");
    }

    public abstract class BaseValidatingContext<TOptions> : BaseContext
    {
        protected BaseValidatingContext(IOwinContext context, TOptions options)
            : base(context)
        {
            Options = options;
        }

        public TOptions Options { get; private set; }

        public bool IsValidated { get; private set; }

        public bool HasError => Error != null;

        public string Error { get; private set; }

        public string ErrorDescription { get; private set; }

        public virtual bool Validated()
        {
            IsValidated = true;
            Error = null;
            ErrorDescription = null;
            return true;
        }

        public virtual void Rejected()
        {
            IsValidated = false;
        }

        public void SetError(string error)
        {
            SetError(error, null);
        }

        public void SetError(string error, string errorDescription)
        {
            Rejected();
            Error = error;
            ErrorDescription = errorDescription;
        }
    }

    public abstract class BaseValidatingTicketContext<TOptions> : BaseValidatingContext<TOptions>
    {
        protected BaseValidatingTicketContext(IOwinContext context, TOptions options, AuthenticationTicket ticket)
            : base(context, options)
        {
            Ticket = ticket;
        }

        public AuthenticationTicket Ticket { get; private set; }

        public bool Validated(AuthenticationTicket ticket)
        {
            Ticket = ticket;
            return Validated();
        }

        /// <summary>Validates with a ticket for the identity, keeping the current ticket's properties.</summary>
        public bool Validated(ClaimsIdentity identity)
        {
            return Validated(new AuthenticationTicket(identity, Ticket?.Properties ?? new AuthenticationProperties()));
        }
    }

    public class OAuthValidateClientAuthenticationContext : BaseValidatingContext<OAuthAuthorizationServerOptions>
    {
        public OAuthValidateClientAuthenticationContext(IOwinContext context, OAuthAuthorizationServerOptions options, IFormCollection parameters)
            : base(context, options)
        {
            Parameters = parameters;
            // In this stub ClientId is read from the form's client_id as soon as the context is
            // built, and there is no Validated(string clientId). In Katana, ClientId starts out
            // null and is set when the provider calls Validated(clientId).
            ClientId = parameters.Get("client_id");
        }

        public IFormCollection Parameters { get; private set; }

        public string ClientId { get; private set; }
    }

    public class OAuthGrantResourceOwnerCredentialsContext : BaseValidatingTicketContext<OAuthAuthorizationServerOptions>
    {
        public OAuthGrantResourceOwnerCredentialsContext(IOwinContext context, OAuthAuthorizationServerOptions options, string clientId, string userName, string password, IList<string> scope)
            : base(context, options, null)
        {
            ClientId = clientId;
            UserName = userName;
            Password = password;
            Scope = scope;
        }

        public string ClientId { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public IList<string> Scope { get; private set; }
    }

    public class OAuthGrantRefreshTokenContext : BaseValidatingTicketContext<OAuthAuthorizationServerOptions>
    {
        public OAuthGrantRefreshTokenContext(IOwinContext context, OAuthAuthorizationServerOptions options, AuthenticationTicket ticket, string clientId)
            : base(context, options, ticket)
        {
            ClientId = clientId;
        }

        public string ClientId { get; private set; }
    }

    public class OAuthTokenEndpointContext : BaseContext
    {
        public OAuthTokenEndpointContext(IOwinContext context, OAuthAuthorizationServerOptions options, ClaimsIdentity identity, AuthenticationProperties properties)
            : base(context)
        {
            Options = options;
            Identity = identity;
            Properties = properties;
            AdditionalResponseParameters = new Dictionary<string, object>(StringComparer.Ordinal);
        }

        public OAuthAuthorizationServerOptions Options { get; private set; }

        public ClaimsIdentity Identity { get; set; }

        public AuthenticationProperties Properties { get; set; }

        /// <summary>Written into the token response beside access_token, token_type, expires_in and refresh_token.</summary>
        public IDictionary<string, object> AdditionalResponseParameters { get; private set; }
    }

    public class OAuthRequestTokenContext : BaseContext
    {
        public OAuthRequestTokenContext(IOwinContext context, string token)
            : base(context)
        {
            Token = token;
        }

        public string Token { get; set; }
    }

    public class OAuthValidateIdentityContext : BaseValidatingTicketContext<OAuthBearerAuthenticationOptions>
    {
        public OAuthValidateIdentityContext(IOwinContext context, OAuthBearerAuthenticationOptions options, AuthenticationTicket ticket)
            : base(context, options, ticket)
        {
        }
    }

    /// <summary>By default no client and no resource owner is validated; a refresh token's ticket is.</summary>
    public class OAuthAuthorizationServerProvider
    {
        public virtual Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task GrantRefreshToken(OAuthGrantRefreshTokenContext context)
        {
            context.Validated();
            return Task.FromResult(0);
        }

        public virtual Task TokenEndpoint(OAuthTokenEndpointContext context)
        {
            return Task.FromResult(0);
        }
    }

    /// <summary>By default the token from the Authorization header is used and its identity is validated.</summary>
    public class OAuthBearerAuthenticationProvider
    {
        public virtual Task RequestToken(OAuthRequestTokenContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task ValidateIdentity(OAuthValidateIdentityContext context)
        {
            context.Validated();
            return Task.FromResult(0);
        }
    }

    /// <summary>Answers POST form requests at TokenEndpointPath (grant_type password or refresh_token); passes every other request on.</summary>
    public class OAuthAuthorizationServerMiddleware : OwinMiddleware
    {
        private readonly OAuthAuthorizationServerOptions _options;

        public OAuthAuthorizationServerMiddleware(OwinMiddleware next, OAuthAuthorizationServerOptions options)
            : base(next)
        {
            _options = options;
        }

        public override async Task Invoke(IOwinContext context)
        {
            if (!_options.TokenEndpointPath.HasValue || context.Request.Path != _options.TokenEndpointPath)
            {
                await Next.Invoke(context);
                return;
            }
            // In this stub, plain HTTP to the token endpoint gets a 400 invalid_request. Katana's
            // handler instead ignores the request when AllowInsecureHttp is false, and passes it
            // on to the next middleware.
            if (!context.Request.IsSecure && !_options.AllowInsecureHttp)
            {
                WriteError(context, "invalid_request", "HTTPS is required.");
                return;
            }
            if (!string.Equals(context.Request.Method, "POST", StringComparison.OrdinalIgnoreCase))
            {
                WriteError(context, "invalid_request", "POST is required.");
                return;
            }
            var form = await context.Request.ReadFormAsync();
            var grantType = form.Get("grant_type");
            var client = new OAuthValidateClientAuthenticationContext(context, _options, form);
            await _options.Provider.ValidateClientAuthentication(client);
            if (!client.IsValidated)
            {
                WriteError(context, client.Error ?? "invalid_client", client.ErrorDescription);
                return;
            }

            AuthenticationTicket ticket;
            if (grantType == "password")
            {
                string userName = form.Get("username"), password = form.Get("password");
                if (userName == null || password == null)
                {
                    WriteError(context, "invalid_request", "username and password are required.");
                    return;
                }
                var scope = (form.Get("scope") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var grant = new OAuthGrantResourceOwnerCredentialsContext(context, _options, client.ClientId, userName, password, scope);
                await _options.Provider.GrantResourceOwnerCredentials(grant);
                if (!grant.IsValidated || grant.Ticket?.Identity == null)
                {
                    WriteError(context, grant.Error ?? "invalid_grant", grant.ErrorDescription);
                    return;
                }
                ticket = grant.Ticket;
            }
            else if (grantType == "refresh_token")
            {
                var receive = new AuthenticationTokenReceiveContext(context, _options.RefreshTokenFormat, form.Get("refresh_token") ?? "");
                if (_options.RefreshTokenProvider != null)
                {
                    await _options.RefreshTokenProvider.ReceiveAsync(receive);
                }
                else
                {
                    // Without a RefreshTokenProvider, this stub unprotects the refresh token with
                    // RefreshTokenFormat itself. Katana puts an empty AuthenticationTokenProvider
                    // in place of a null one, so its Receive leaves Ticket null and the grant
                    // fails with invalid_grant.
                    receive.DeserializeTicket(receive.Token);
                }
                var expires = receive.Ticket?.Properties.ExpiresUtc;
                if (receive.Ticket?.Identity == null || (expires.HasValue && expires.Value < DateTimeOffset.UtcNow))
                {
                    WriteError(context, "invalid_grant", null);
                    return;
                }
                var grant = new OAuthGrantRefreshTokenContext(context, _options, receive.Ticket, client.ClientId);
                await _options.Provider.GrantRefreshToken(grant);
                if (!grant.IsValidated || grant.Ticket?.Identity == null)
                {
                    WriteError(context, grant.Error ?? "invalid_grant", grant.ErrorDescription);
                    return;
                }
                ticket = grant.Ticket;
            }
            else
            {
                // This stub supports only the password and refresh_token grants. Katana also
                // handles authorization_code and client_credentials, and passes any other grant
                // type to GrantCustomExtension.
                WriteError(context, "unsupported_grant_type", null);
                return;
            }
            await IssueTokens(context, ticket);
        }

        private async Task IssueTokens(IOwinContext context, AuthenticationTicket ticket)
        {
            var now = DateTimeOffset.UtcNow;
            var properties = Copy(ticket.Properties);
            properties.IssuedUtc = now;
            properties.ExpiresUtc = now.Add(_options.AccessTokenExpireTimeSpan);
            var endpoint = new OAuthTokenEndpointContext(context, _options, ticket.Identity, properties);
            await _options.Provider.TokenEndpoint(endpoint);

            // Each token gets its own ticket: the providers set their own expiry on it.
            var accessTicket = new AuthenticationTicket(endpoint.Identity, Copy(endpoint.Properties));
            var access = new AuthenticationTokenCreateContext(context, _options.AccessTokenFormat, accessTicket);
            if (_options.AccessTokenProvider != null)
            {
                await _options.AccessTokenProvider.CreateAsync(access);
            }
            var accessToken = access.Token ?? access.SerializeTicket();
            string refreshToken = null;
            if (_options.RefreshTokenProvider != null)
            {
                var refresh = new AuthenticationTokenCreateContext(context, _options.RefreshTokenFormat, new AuthenticationTicket(endpoint.Identity, Copy(endpoint.Properties)));
                await _options.RefreshTokenProvider.CreateAsync(refresh);
                refreshToken = refresh.Token;
            }

            var json = new JObject { ["access_token"] = accessToken, ["token_type"] = "bearer" };
            var expires = accessTicket.Properties.ExpiresUtc;
            if (expires.HasValue)
            {
                json["expires_in"] = (long)Math.Max(0, Math.Round((expires.Value - now).TotalSeconds));
            }
            if (refreshToken != null)
            {
                json["refresh_token"] = refreshToken;
            }
            foreach (var parameter in endpoint.AdditionalResponseParameters)
            {
                json[parameter.Key] = parameter.Value == null ? JValue.CreateNull() : JToken.FromObject(parameter.Value);
            }
            WriteJson(context, 200, json);
        }

        private static AuthenticationProperties Copy(AuthenticationProperties properties)
        {
            return new AuthenticationProperties(new Dictionary<string, string>(properties.Dictionary, StringComparer.Ordinal));
        }

        private static void WriteError(IOwinContext context, string error, string description)
        {
            var json = new JObject { ["error"] = error };
            if (description != null)
            {
                json["error_description"] = description;
            }
            WriteJson(context, 400, json);
        }

        private static void WriteJson(IOwinContext context, int statusCode, JObject json)
        {
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = "application/json;charset=UTF-8";
            context.Response.Headers.Set("Cache-Control", "no-cache");
            context.Response.Headers.Set("Pragma", "no-cache");
            context.Response.Headers.Set("Expires", "-1");
            context.Response.Write(json.ToString(Formatting.None));
        }
    }

    /// <summary>
    /// Reads "Authorization: Bearer token"; a ticket that unprotects, has not expired and validates makes Request.User
    /// (and Thread.CurrentPrincipal) a ClaimsPrincipal with its claims. Every request is passed on.
    /// </summary>
    public class OAuthBearerAuthenticationMiddleware : OwinMiddleware
    {
        private readonly OAuthBearerAuthenticationOptions _options;

        public OAuthBearerAuthenticationMiddleware(OwinMiddleware next, OAuthBearerAuthenticationOptions options)
            : base(next)
        {
            _options = options;
        }

        public override async Task Invoke(IOwinContext context)
        {
            var header = context.Request.Headers.Get("Authorization");
            string token = null;
            if (header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                token = header.Substring(7).Trim();
            }
            var request = new OAuthRequestTokenContext(context, token);
            await _options.Provider.RequestToken(request);
            if (!string.IsNullOrEmpty(request.Token))
            {
                var receive = new AuthenticationTokenReceiveContext(context, _options.AccessTokenFormat, request.Token);
                // With a provider, its answer stands: a revoked token leaves Ticket null.
                if (_options.AccessTokenProvider != null)
                {
                    // In Katana, if the provider's ReceiveAsync leaves Ticket null, the bearer
                    // handler still calls DeserializeTicket on the token. This stub skips that
                    // fallback when a provider is set.
                    await _options.AccessTokenProvider.ReceiveAsync(receive);
                }
                else
                {
                    receive.DeserializeTicket(receive.Token);
                }
                var expires = receive.Ticket?.Properties.ExpiresUtc;
                if (receive.Ticket?.Identity != null && !(expires.HasValue && expires.Value < DateTimeOffset.UtcNow))
                {
                    var validate = new OAuthValidateIdentityContext(context, _options, receive.Ticket);
                    await _options.Provider.ValidateIdentity(validate);
                    var identity = validate.Ticket?.Identity;
                    if (validate.IsValidated && identity != null)
                    {
                        var principal = new ClaimsPrincipal(new ClaimsIdentity(identity.Claims, _options.AuthenticationType, identity.NameClaimType, identity.RoleClaimType));
                        // This stub replaces Request.User with a principal that holds only a copy
                        // of the ticket's identity, retyped to the options' AuthenticationType.
                        // Katana's active bearer handler adds the ticket's own identity in front
                        // of the existing principal's authenticated identities instead.
                        context.Request.User = principal;
                        Thread.CurrentPrincipal = principal;
                    }
                }
            }
            await Next.Invoke(context);
        }
    }
}
