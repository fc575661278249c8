/*
 * Checks sign-in and token handling through TestApi. SignIn and PostToken go through the OWIN
 * chain and answer a tuple of HTTP status and JSON body, while Send routes API calls with an
 * optional bearer token. The role comes from the Unix group MakeUser puts the local account in.
 * The remaining tests check which role is needed, or whether any token is, for display strings,
 * product info, preferences and Guid generation, and that plain http is refused.
 */
namespace IXVEVO.Selbelia.Web.Tests
{
    using System.Linq;
    using System.Net;
    using System.Net.Http;

    using Xunit;

    /// <summary>
    /// Sign-in, sign-out, bearer tokens and the calls the start alone serves.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void SignInGivesTokensAndTheRoleOfTheUnixGroup()
        {
            // MakeUser returns the name with a .\ prefix; Item1 is the HTTP status and Item2 the
            // parsed JSON body.
            var admin = TestApi.SignIn(TestApi.MakeUser("ts_admin", "MIVITEC"));
            Assert.Equal(200, admin.Item1);
            Assert.Equal("Administrator", (string)admin.Item2["role"]);
            Assert.Equal("bearer", (string)admin.Item2["token_type"]);
            Assert.NotNull(admin.Item2["refresh_token"]);

            var guest = TestApi.SignIn(TestApi.MakeUser("ts_guest", "MIVITEC_GUEST"));
            Assert.Equal("Guest", (string)guest.Item2["role"]);
        }

        [Fact]
        public void SignInRefusesWrongPasswordOtherUsersAndNamesWithoutDomain()
        {
            // A wrong password gives 401, an account in neither group gives 403, and a bare name
            // without the .\ prefix gives 400.
            Assert.Equal(401, TestApi.SignIn(TestApi.MakeUser("ts_admin", "MIVITEC"), "wrong").Item1);
            Assert.Equal(403, TestApi.SignIn(TestApi.MakeUser("ts_nogroup", null)).Item1);
            Assert.Equal(400, TestApi.SignIn("ts_admin").Item1);
        }

        [Fact]
        public void RefreshTokenGivesNewTokensUntilSignOut()
        {
            var signIn = TestApi.SignIn(TestApi.MakeUser("ts_admin", "MIVITEC")).Item2;
            var access = (string)signIn["access_token"];
            var refresh = (string)signIn["refresh_token"];
            // The refresh token is escaped because it goes into a form-encoded body.
            var renewed = TestApi.PostToken("grant_type=refresh_token&refresh_token=" + System.Uri.EscapeDataString(refresh));
            Assert.Equal(200, renewed.Item1);
            // The first access token still works after a refresh.
            Assert.Equal(HttpStatusCode.OK, TestApi.Send(HttpMethod.Get, "preferences", token: access).StatusCode);

            var refresh2 = (string)renewed.Item2["refresh_token"];
            // Signing out with the renewed refresh token ends the session. The earlier access
            // token is then refused with 401, and redeeming that refresh token gives 400.
            var signOut = TestApi.Send(HttpMethod.Post, "signOut", new { Token = refresh2, TokenType = "OnPrem", TokenUsageType = "Refresh" }, access);
            Assert.True(signOut.IsSuccessStatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, TestApi.Send(HttpMethod.Get, "preferences", token: access).StatusCode);
            Assert.Equal(400, TestApi.PostToken("grant_type=refresh_token&refresh_token=" + System.Uri.EscapeDataString(refresh2)).Item1);
        }

        [Fact]
        public void DisplayStringsNeedASignedInUser()
        {
            var locale = new System.Collections.Generic.Dictionary<string, string> { { "Locale", "en-US" } };
            // Even with the Locale header set, a request without a token gets 401.
            Assert.Equal(HttpStatusCode.Unauthorized, TestApi.Send(HttpMethod.Get, "displayStrings", headers: locale).StatusCode);
            var response = TestApi.Send(HttpMethod.Get, "displayStrings", token: TestApi.Token("Guest"), headers: locale);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.False(string.IsNullOrEmpty((string)response.Json()["stringpage"]));
        }

        [Fact]
        public void ProductInfoIsForAdministratorsOnly()
        {
            var response = TestApi.Send(HttpMethod.Get, "productInfo", token: TestApi.Token("Administrator"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.False(string.IsNullOrEmpty((string)response.Json()["Name"]));
            Assert.Equal(HttpStatusCode.Forbidden, TestApi.Send(HttpMethod.Get, "productInfo", token: TestApi.Token("Guest")).StatusCode);
        }

        [Fact]
        public void PreferencesComeFromTheSettings()
        {
            var response = TestApi.Send(HttpMethod.Get, "preferences", token: TestApi.Token("Guest"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The expected 20 must match the ClientIdleTimeout in the settings the server reads.
            Assert.Equal(20, (int)response.Json()["ClientIdleTimeout"]);
        }

        [Fact]
        public void GenerateGuidsGivesDistinctGuidsAndRefusesZero()
        {
            // The answer is a JSON array of three Guid strings, of which only the first two are
            // compared.
            var guids = TestApi.Send(HttpMethod.Get, "generateGuids?numberOfGuids=3", token: TestApi.Token("Administrator")).Json();
            Assert.Equal(3, guids.Count());
            Assert.NotEqual((string)guids[0], (string)guids[1]);
            Assert.Equal(HttpStatusCode.BadRequest, TestApi.Send(HttpMethod.Get, "generateGuids?numberOfGuids=0", token: TestApi.Token("Administrator")).StatusCode);
        }

        [Fact]
        public void PlainHttpIsRefusedAndATokenIsNeeded()
        {
            var http = TestApi.Send(HttpMethod.Get, "preferences", token: TestApi.Token("Administrator"), https: false);
            Assert.Equal(HttpStatusCode.Forbidden, http.StatusCode);
            Assert.Equal("HTTPS Required", http.ReasonPhrase);
            // An https call with no token at all gets 401.
            Assert.Equal(HttpStatusCode.Unauthorized, TestApi.Send(HttpMethod.Get, "preferences").StatusCode);
        }
    }
}
