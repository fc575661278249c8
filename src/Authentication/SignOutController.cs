/*
 * Sign-out endpoint that revokes the tokens of a session with the token manager. It revokes the
 * access token read from the Authorization header when that header is present, then the token
 * described in the posted body. A null body makes the Guard call throw before anything is revoked.
 */
using LocksmithBusinessLogic.Authentication;
using System.Linq;
using System.Web.Http;
using Common;
using System.Net.Http.Headers;
using Microsoft.Practices.Unity.Utility;
using Common.LocksmithLog;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public class SignOutController : ApiController
    {
        private ITokenManager _authenticationManager;

        public SignOutController(ITokenManager authenticationManager)
        {
            _authenticationManager = authenticationManager;
        }

        [Route("api/v1/signOut")]
        [PublicApi]
        [HttpPost]
        public void LogOut(TokenDetails tokenDetails)
        {
            Guard.ArgumentNotNull(tokenDetails, "TokenDetails");
            HttpRequestHeaders headers = Request.Headers;
            string accessToken = string.Empty;

            if (headers.Contains("Authorization"))
            {
                accessToken = headers.GetValues(@"Authorization").First();
                // Cuts the first seven characters, the length of "bearer ", so "Bearer abc"
                // becomes "abc". A value shorter than seven characters makes Substring throw.
                accessToken = accessToken.Substring(7); //"bearer "-7 characters, we need to get the Token after "bearer "
                var tokenDetailsAccess = new TokenDetails();
                tokenDetailsAccess.Token = accessToken;
                tokenDetailsAccess.TokenType = global::Common.TokenType.OnPrem;
                tokenDetailsAccess.TokenUsageType = global::Common.TokenUsageType.Access;
                _authenticationManager.RevokeToken(tokenDetailsAccess.ToSELBELIATokenVO());
            }

            _authenticationManager.RevokeToken(tokenDetails.ToSELBELIATokenVO());
        }
    }
}
