/*
 * Web API authentication filter that rechecks bearer tokens against the token manager for requests
 * that already carry an authenticated claims principal. It never sets a principal itself. It
 * either returns without effect, or throws when the header is incomplete or the token is not valid
 * with the manager. Its challenge step does nothing.
 */
using Common.LocksmithLog;
using LocksmithBusinessLogic.Authentication;
using System;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Filters;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public class BearerAuthenticationFilter : IAuthenticationFilter
    {
        private ITokenManager _authenticationManager;

        public BearerAuthenticationFilter(ITokenManager authenticationManager)
        {
            _authenticationManager = authenticationManager;
        }

        public async Task AuthenticateAsync(HttpAuthenticationContext context,
                                            CancellationToken cancellationToken)
        {
            var request = context.Request;
            var authorization = request.Headers.Authorization;

            if (authorization == null)
            {
                return; // no authentication data sent
            }

            // The scheme comparison ignores case, so "Bearer" and "bearer" both pass. Other
            // schemes are left to other filters.
            if (authorization.Scheme.ToUpper() != "BEARER")
            {
                return; // unknown authentication scheme
            }

            if (string.IsNullOrEmpty(authorization.Parameter))
            {
                throw new UnauthorizedAccessException("Missing Authentication Information");
            }

           // The token is checked only when an earlier stage has already set an authenticated
           // ClaimsPrincipal; otherwise it is not checked here.
           if (context.Principal is ClaimsPrincipal && context.Principal.Identity.IsAuthenticated)
            {
                TokenDetails tokenDetails = new TokenDetails();
                tokenDetails.Token = authorization.Parameter;
                tokenDetails.TokenType = global::Common.TokenType.OnPrem;
                tokenDetails.TokenUsageType = global::Common.TokenUsageType.Access;
                var bValid = _authenticationManager.IsTokenValid(tokenDetails.ToSELBELIATokenVO());
                if (!bValid)
                {
                    throw new UnauthorizedAccessException("Invalid Token");
                }
            }
        }

        public async Task ChallengeAsync(HttpAuthenticationChallengeContext context,
                                         CancellationToken cancellationToken)
        {
        }

        /// <summary>
        /// Returning true lets more than one instance of this filter be registered for the same
        /// action.
        /// </summary>
        public bool AllowMultiple
        {
            get
            {
                return true;
            }
        }

    }
}
