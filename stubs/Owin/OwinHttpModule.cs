// Stands in for Katana's Microsoft.Owin.Host.SystemWeb: an IHttpModule that runs the OwinStartup class's middleware at AuthenticateRequest.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Compilation;
using Owin;

namespace Microsoft.Owin.Host.SystemWeb
{
    /// <summary>
    /// Register under system.web/httpModules. The first Init finds [assembly: OwinStartup(typeof(X))], calls X.Configuration(IAppBuilder)
    /// once and builds the chain. Each request runs the chain at AuthenticateRequest over an OwinContext filled from HttpContext.
    /// If the chain reaches its end, Request.User becomes HttpContext.User (and Thread.CurrentPrincipal) and the request goes on
    /// (to Web API); otherwise a middleware answered, so the OWIN response is written to HttpResponse and the request completes.
    /// </summary>
    public class OwinHttpModule : IHttpModule
    {
        public const string HttpContextKey = "System.Web.HttpContextBase";
        private const string PassedThroughKey = "Stubs.Owin.PassedThrough";
        private static readonly object Gate = new object();
        private static OwinMiddleware _pipeline;

        public void Init(HttpApplication application)
        {
            lock (Gate)
            {
                if (_pipeline == null)
                {
                    _pipeline = BuildPipeline();
                }
            }
            // Katana runs the chain asynchronously, at PreHandlerExecute by default, and stage
            // markers can move it earlier. This stub runs the whole chain at AuthenticateRequest
            // and blocks the request thread until it finishes.
            application.AuthenticateRequest += OnAuthenticateRequest;
        }

        public void Dispose()
        {
        }

        private static OwinMiddleware BuildPipeline()
        {
            try
            {
                BuildManager.GetReferencedAssemblies();
            }
            catch (Exception)
            {
                // Not hosted by ASP.NET: the loaded assemblies are all there is.
            }
            // Katana also honours the owin:AppStartup app setting and a class named Startup. This
            // stub finds the startup class only through OwinStartupAttribute.
            var startupType = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => GetStartupAttributes(a))
                .Select(a => a.StartupType)
                .FirstOrDefault(t => t != null);
            if (startupType == null)
            {
                throw new InvalidOperationException("No loaded assembly has [assembly: OwinStartup(typeof(...))].");
            }
            var configuration = startupType.GetMethod("Configuration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, null, new[] { typeof(IAppBuilder) }, null);
            if (configuration == null)
            {
                throw new InvalidOperationException(startupType.FullName + " has no public Configuration(IAppBuilder).");
            }
            var app = new AppBuilder();
            configuration.Invoke(configuration.IsStatic ? null : Activator.CreateInstance(startupType), new object[] { app });
            return app.Build(new PassThroughMiddleware());
        }

        private static OwinStartupAttribute[] GetStartupAttributes(Assembly assembly)
        {
            try
            {
                return (OwinStartupAttribute[])assembly.GetCustomAttributes(typeof(OwinStartupAttribute), false);
            }
            catch (Exception)
            {
                return new OwinStartupAttribute[0];
            }
        }

        private static void OnAuthenticateRequest(object sender, EventArgs e)
        {
            var application = (HttpApplication)sender;
            var http = application.Context;
            var request = http.Request;
            var owin = new OwinContext();
            owin.Environment[HttpContextKey] = new HttpContextWrapper(http);
            var appPath = (request.ApplicationPath ?? "/").TrimEnd('/');
            var path = request.Path.StartsWith(appPath, StringComparison.OrdinalIgnoreCase) ? request.Path.Substring(appPath.Length) : request.Path;
            var owinRequest = (OwinRequest)owin.Request;
            owinRequest.Method = request.HttpMethod;
            owinRequest.Scheme = request.IsSecureConnection ? "https" : "http";
            owinRequest.PathBase = new PathString(appPath);
            owinRequest.Path = new PathString(path.Length == 0 ? "/" : path);
            owinRequest.QueryString = request.Url.Query.TrimStart('?');
            owinRequest.RemoteIpAddress = request.UserHostAddress;
            owinRequest.BodySource = () => request.InputStream;
            foreach (string name in request.Headers)
            {
                owinRequest.Headers[name] = request.Headers.GetValues(name);
            }
            var user = http.User;
            owinRequest.User = user;

            // The stand-in middleware and the providers finish synchronously; no context to post back to, so a real await cannot deadlock.
            var syncContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                _pipeline.Invoke(owin).GetAwaiter().GetResult();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(syncContext);
            }

            if (!ReferenceEquals(owinRequest.User, user))
            {
                http.User = owinRequest.User;
                Thread.CurrentPrincipal = owinRequest.User;
            }
            var response = http.Response;
            var answered = !owin.Environment.ContainsKey(PassedThroughKey);
            foreach (var header in owin.Response.Headers)
            {
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    if (answered)
                    {
                        response.ContentType = owin.Response.ContentType;
                    }
                }
                else
                {
                    foreach (var value in header.Value ?? new string[0])
                    {
                        response.AppendHeader(header.Key, value);
                    }
                }
            }
            if (answered)
            {
                response.StatusCode = owin.Response.StatusCode;
                if (owin.Response.ReasonPhrase != null)
                {
                    response.StatusDescription = owin.Response.ReasonPhrase;
                }
                response.TrySkipIisCustomErrors = true;
                response.SuppressFormsAuthenticationRedirect = true;
                if (owin.Response.Body.CanSeek)
                {
                    owin.Response.Body.Position = 0;
                }
                owin.Response.Body.CopyTo(response.OutputStream);
                application.CompleteRequest();
            }
        }

        private sealed class PassThroughMiddleware : OwinMiddleware
        {
            public PassThroughMiddleware()
                : base(null)
            {
            }

            public override Task Invoke(IOwinContext context)
            {
                context.Environment[PassedThroughKey] = true;
                return Task.FromResult(0);
            }
        }
    }
}
