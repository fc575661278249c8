namespace IXVEVO.Selbelia.Web
{
    using System;
    using System.Collections.Generic;
    using System.Web.Http.Dependencies;

    using Unity;
    
    /// <summary>
    /// Resolver implementation to support dependency injection
    /// </summary>
    public class UnityResolver : IDependencyResolver
    {
        /// <summary>
        /// The IUnity Container instance.
        /// </summary>
        protected IUnityContainer container;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnityResolver"/> class.
        /// </summary>
        /// <param name="container">
        /// IUnity container instance.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the container instance is null.
        /// </exception>
        public UnityResolver(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            this.container = container;
        }
       

        /// <summary>
        /// The get service method
        /// </summary>
        /// <param name="serviceType">
        /// The service type.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public object GetService(Type serviceType)
        {
            try
            {
                // A type Unity cannot build resolves to null, which Web API takes to mean that it
                // should use its own default.
                return this.container.Resolve(serviceType);
            }
            catch (ResolutionFailedException)
            {
                // Returning null instead of throwing lets Web API fall back to its own services.
                return null;
            }
        }

        /// <summary>
        /// The get services method
        /// </summary>
        /// <param name="serviceType">
        /// The service type.
        /// </param>
        /// <returns>
        /// The list of service type objects <see cref="IEnumerable{Object}"/>.
        /// </returns>
        public IEnumerable<object> GetServices(Type serviceType)
        {
            try
            {
                // A failed resolution gives an empty list, never null.
                return this.container.ResolveAll(serviceType);
            }
            catch (ResolutionFailedException)
            {
                return new List<object>();
            }
        }

        /// <summary>
        /// The begin scope.
        /// </summary>
        /// <returns>
        /// The <see cref="IDependencyScope"/>.
        /// </returns>
        public IDependencyScope BeginScope()
        {
            // Each request scope gets a child container, so objects registered per scope are freed
            // when the scope ends.
            var child = this.container.CreateChildContainer();

            return new UnityResolver(child);
        }

        /// <summary>
        /// The dispose method
        /// </summary>
        public void Dispose()
        {
            // Disposing a scope disposes only its child container; disposing the root resolver
            // disposes the root container.
            this.container.Dispose();
        }
    }
}
