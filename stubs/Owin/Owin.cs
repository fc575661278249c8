// Stands in for Katana's Owin.IAppBuilder, its Use<T> and the OAuth Use* extension methods (Owin, Microsoft.Owin.Security.OAuth packages).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Owin;
using Microsoft.Owin.Security.OAuth;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>Adds middleware of the given type (an OwinMiddleware with a constructor (OwinMiddleware next, args...)).</summary>
        IAppBuilder Use(Type middlewareType, params object[] args);
    }

    /// <summary>Collects middleware registrations; Build chains them in order in front of a final middleware.</summary>
    public class AppBuilder : IAppBuilder
    {
        private readonly List<Tuple<Type, object[]>> _middlewares = new List<Tuple<Type, object[]>>();

        public IAppBuilder Use(Type middlewareType, params object[] args)
        {
            if (middlewareType == null || !typeof(OwinMiddleware).IsAssignableFrom(middlewareType))
            {
                throw new ArgumentException("Middleware must derive from OwinMiddleware.", "middlewareType");
            }
            _middlewares.Add(Tuple.Create(middlewareType, args ?? new object[0]));
            return this;
        }

        public OwinMiddleware Build(OwinMiddleware end)
        {
            OwinMiddleware next = end;
            for (int i = _middlewares.Count - 1; i >= 0; i--)
            {
                var ctorArgs = new object[] { next }.Concat(_middlewares[i].Item2).ToArray();
                next = (OwinMiddleware)Activator.CreateInstance(_middlewares[i].Item1, ctorArgs);
            }
            return next;
        }
    }

    public static class AppBuilderExtensions
    {
        public static IAppBuilder Use<T>(this IAppBuilder app, params object[] args) where T : OwinMiddleware
        {
            return app.Use(typeof(T), args);
        }

        public static IAppBuilder UseOAuthAuthorizationServer(this IAppBuilder app, OAuthAuthorizationServerOptions options)
        {
            return app.Use(typeof(OAuthAuthorizationServerMiddleware), options);
        }

        public static IAppBuilder UseOAuthBearerAuthentication(this IAppBuilder app, OAuthBearerAuthenticationOptions options)
        {
            return app.Use(typeof(OAuthBearerAuthenticationMiddleware), options);
        }
    }
}
