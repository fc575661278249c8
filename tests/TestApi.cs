/*
 * Hosts the web application inside the test process and gives the tests helpers to call it. Start
 * runs once under a lock. It initializes the app's singletons, sets the AppDomain paths and the
 * PDF font and image backends, and puts the Web API pipeline as an HttpServer behind an
 * HttpClient. It also builds the OWIN chain from Startup, closed by the no-op End stage. PostToken
 * pushes a form through that OWIN chain to the token path. Send runs a separate OWIN pass carrying
 * only the bearer header to obtain the principal, then sends the real request through the
 * HttpClient with that principal set on the thread. Token caches one access token per role, so
 * only the first request for a role signs in.
 */
namespace IXVEVO.Selbelia.Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Security.Principal;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web.Http;

    using IXVEVO.Selbelia.Web.Common;
    using IXVEVO.Selbelia.Web.ReportsMgmt;

    using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;

    using Microsoft.Owin;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Owin;

    using PdfSharpCore.Fonts;
    using PdfSharpCore.Utils;

    using SixLabors.ImageSharp.PixelFormats;

    /// <summary>
    /// The program as its start joins it, in process: Web API through WebApiConfig.Register behind an
    /// HttpServer on an https address, and the OWIN chain of its own Startup for sign-in and bearer
    /// tokens. Sign-in uses local Unix accounts that the tests make (they run as root).
    /// </summary>
    public static class TestApi
    {
        /// <summary>
        /// The one password MakeUser gives every test account, and the password SignIn sends by
        /// default.
        /// </summary>
        public const string Password = "Test-pass-1";

        /// <summary>
        /// Two folders above the test binaries' folder, then src/; Start passes it to the app as
        /// its application path.
        /// </summary>
        public static readonly string AppPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../src/"));

        /// <summary>
        /// Lock object for Start, so that concurrent tests build the server only once.
        /// </summary>
        private static readonly object Sync = new object();
        /// <summary>
        /// Null until Start has built the pipelines; Start uses it as its built flag.
        /// </summary>
        private static HttpClient client;
        /// <summary>
        /// Entry point of the OWIN chain that Startup configures.
        /// </summary>
        private static OwinMiddleware owin;
        /// <summary>
        /// Access tokens by role name, filled by Token and kept for the life of the process.
        /// </summary>
        private static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();

        private static void Start()
        {
            lock (Sync)
            {
                if (client != null)
                {
                    return;
                }

                // Reads the app's configuration and creates the business singletons before either
                // pipeline is built.
                DataConstants.InitializeFromWebAppConfig();
                BussinessLogicInstanceCreator.CreateSingletonInstance();
                // The host's application folder (src/, where the report fonts and images are) and what the start sets.
                AppDomain.CurrentDomain.SetData(".appPath", AppPath);
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                // PDF report rendering gets a font resolver and an image backend, both set
                // process-wide.
                GlobalFontSettings.FontResolver = new DemoFontResolver();
                ImageSource.ImageSourceImpl = new ImageSharpImageSource<Rgba32>();
                var config = new HttpConfiguration();
                WebApiConfig.Register(config);
                // EnsureInitialized completes the route and service setup now instead of on the
                // first Send.
                config.EnsureInitialized();
                // With HttpServer as the client's handler, requests run in memory with no socket,
                // so the host name in Send's URL is only used for route matching.
                client = new HttpClient(new HttpServer(config));
                var app = new AppBuilder();
                new Startup().Configuration(app);
                // End closes the chain, so a request that no OWIN stage answers completes without
                // anything further being done.
                owin = app.Build(new End());
            }
        }

        /// <summary>
        /// Makes (once) a local account in the given Unix group; null makes one in no group.
        /// </summary>
        public static string MakeUser(string name, string group)
        {
            // useradd runs only when id finds no such user; chpasswd resets the password on every
            // call, so repeated runs keep Password.
            Shell("id -u {0} >/dev/null 2>&1 || useradd -M -N {0}; echo '{0}:{1}' | chpasswd", name, Password);
            if (group != null)
            {
                // The group is created if missing and the user is added to it; with -a, usermod
                // keeps any groups the user already has.
                Shell("getent group {0} >/dev/null || groupadd {0}; usermod -a -G {0} {1}", group, name);
            }

            // The .\ prefix is what sign-in expects; StartTests shows that a name without it is
            // refused with 400.
            return ".\\" + name;
        }

        private static void Shell(string format, params object[] args)
        {
            // The formatted command is put in double quotes and passed to bash -c, and the call
            // waits for it to end; its exit code is not read.
            var process = Process.Start(new ProcessStartInfo("bash", "-c \"" + string.Format(format, args) + "\"") { UseShellExecute = false });
            process.WaitForExit();
        }

        /// <summary>
        /// Posts a form to the token endpoint through the OWIN chain; answers status and JSON body.
        /// </summary>
        public static Tuple<int, JObject> PostToken(string form, bool https = true)
        {
            Start();
            var context = new OwinContext();
            context.Request.Method = "POST";
            context.Request.Scheme = https ? "https" : "http";
            context.Request.Path = new PathString(DataConstants.TokenUrl);
            context.Request.Headers["Content-Type"] = new[] { "application/x-www-form-urlencoded" };
            context.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(form));
            owin.Invoke(context).Wait();
            // The position is reset to 0 so the body the chain wrote is read from its start.
            context.Response.Body.Position = 0;
            var text = new StreamReader(context.Response.Body).ReadToEnd();
            // An empty body gives null in Item2 instead of a parse error.
            return Tuple.Create(context.Response.StatusCode, text.Length > 0 ? JObject.Parse(text) : null);
        }

        public static Tuple<int, JObject> SignIn(string user, string password = Password)
        {
            // Password grant, with the user name and password escaped for the form body.
            return PostToken("grant_type=password&username=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(password));
        }

        /// <summary>
        /// The access token of a signed-in account of the role ("Administrator" or "Guest").
        /// </summary>
        public static string Token(string role)
        {
            lock (Tokens)
            {
                // Signs in once per role; any role other than Guest uses the administrator
                // account.
                if (!Tokens.ContainsKey(role))
                {
                    var user = role == "Guest" ? MakeUser("ts_guest", "MIVITEC_GUEST") : MakeUser("ts_admin", "MIVITEC");
                    Tokens[role] = (string)SignIn(user).Item2["access_token"];
                }

                return Tokens[role];
            }
        }

        /// <summary>
        /// Sends a request to /api/v1/{path}; a token is checked by the OWIN bearer stage as the host does.
        /// </summary>
        public static HttpResponseMessage Send(HttpMethod method, string path, object body = null, string token = null, bool https = true, IDictionary<string, string> headers = null)
        {
            Start();
            // Always an absolute localhost URL under /api/v1/, with the scheme chosen by https so
            // that plain-http handling can be tested.
            var request = new HttpRequestMessage(method, (https ? "https" : "http") + "://localhost/api/v1/" + path);
            if (body != null)
            {
                // A string body is sent as it is, so callers can pass JSON text such as a
                // JObject's ToString or the literal null; any other object is serialized.
                request.Content = new StringContent(body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            foreach (var header in headers ?? new Dictionary<string, string>())
            {
                request.Headers.Add(header.Key, header.Value);
            }

            // Without a token, the call runs as an unauthenticated principal with an empty name
            // and no roles.
            IPrincipal principal = new GenericPrincipal(new GenericIdentity(string.Empty), new string[0]);
            if (token != null)
            {
                request.Headers.Add("Authorization", "Bearer " + token);
                // The second, bare OWIN pass carries only the bearer header over https, so the
                // bearer stage can turn the token into a user; if it sets none, the empty
                // principal stays.
                var context = new OwinContext();
                context.Request.Scheme = "https";
                context.Request.Path = new PathString("/api/v1/" + path);
                context.Request.Headers["Authorization"] = new[] { "Bearer " + token };
                owin.Invoke(context).Wait();
                principal = context.Request.User ?? principal;
            }

            // The principal is set on the thread only for this call and restored in finally, so it
            // does not carry over to the next request on the same thread.
            var original = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = principal;
            try
            {
                return client.SendAsync(request).Result;
            }
            finally
            {
                Thread.CurrentPrincipal = original;
            }
        }

        public static JToken Json(this HttpResponseMessage response)
        {
            // Missing content or an empty body gives null; any other text is parsed as whatever
            // JSON token it holds, object or array.
            var text = response.Content == null ? string.Empty : response.Content.ReadAsStringAsync().Result;
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        private sealed class End : OwinMiddleware
        {
            public End()
                : base(null)
            {
            }

            /// <summary>
            /// Completes at once without touching the response.
            /// </summary>
            public override Task Invoke(IOwinContext context)
            {
                return Task.FromResult(0);
            }
        }
    }
}
