/*
 * Builds one Unity container the first time the class is used and configures Web API around it.
 * The configuration covers attribute routes, the container as dependency resolver, a message
 * handler, global filters, a replaced API explorer and removal of the XML formatter. Container is
 * a static readonly field, so the OWIN startup and Web API resolve from the same registrations,
 * and both share the two singletons registered in it.
 */
namespace IXVEVO.Selbelia.Web
{
    using System.Web.Http;
    using System.Web.Http.Description;

    using IXVEVO.Selbelia.Web.Authentication;
    using IXVEVO.Selbelia.Web.Common;

    using LocksmithBusinessLogic.Authentication;
    using LocksmithBusinessLogic.CertificateMgmt;
    using LocksmithBusinessLogic.CredentialMgmt;
    using LocksmithBusinessLogic.DeviceMgmt;
    using LocksmithBusinessLogic.DiscoveryMgmt;
    using LocksmithBusinessLogic.GroupMgmt;
    using LocksmithBusinessLogic.Localization;
    using LocksmithBusinessLogic.PolicyMgmt;
    using LocksmithBusinessLogic.ReportMgmt;
    using LocksmithBusinessLogic.SystemMgmt;
    using LocksmithBusinessLogic.TaskMgmt;
    using LocksmithBusinessLogic.UserMgmt;

    using Unity;
    using Unity.Lifetime;

    /// <summary>
    /// Web API configuration and the one container that Web API and OWIN share.
    /// </summary>
    public static class WebApiConfig
    {
        /// <summary>
        /// The static initializer sets this before any member of the class is first used, so
        /// Register and the OWIN startup can read it in either order and both get the same
        /// instance.
        /// </summary>
        public static readonly IUnityContainer Container = CreateContainer();

        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
            // Web API asks the dependency resolver for controllers and services, so they are built
            // from the registrations in CreateContainer.
            config.DependencyResolver = new UnityResolver(Container);
            config.MessageHandlers.Add(new StatusCodeHandler());
            config.Filters.Add(new StatusCodeExceptionFilter());
            config.Filters.Add(new TracingFilter());
            config.Filters.Add(new ValidateModelAttribute());
            config.Filters.Add(new RequireHttpsAttribute());
            // The token manager is resolved once, here, and the filter keeps it. Because its
            // registration is a singleton, it is the same instance that any later resolve of
            // ITokenManager returns.
            config.Filters.Add(new BearerAuthenticationFilter(Container.Resolve<ITokenManager>()));
            config.Services.Replace(typeof(IApiExplorer), new OptInApiExplorer(config));
            // With the XML formatter removed, content negotiation can only choose among the
            // remaining formatters, which among the defaults leaves JSON, even when a client asks
            // for XML.
            config.Formatters.Remove(config.Formatters.XmlFormatter);
        }

        private static IUnityContainer CreateContainer()
        {
            var container = new UnityContainer();
            // RegisterType without a lifetime manager is transient: each resolve builds a new
            // instance.
            container.RegisterType<IUserMgmt, WindowsUserMgmt>();
            container.RegisterSingleton<IAuthenticationSettings, AuthenticationSettings>();
            container.RegisterType<IAuthentication, DefaultAuthentication>();
            // RegisterSingleton keeps one instance for the container's life, shared by the bearer
            // filter and every other consumer.
            container.RegisterSingleton<ITokenManager, TokenManager>();
            container.RegisterType<ICertificateManager, CertificateManager>();
            container.RegisterType<ICredentialManager, CredentialManager>();
            container.RegisterType<IDeviceManager, DeviceManager>();
            container.RegisterType<IResolveAddress, AddressResolver>();
            container.RegisterType<IDiscoveryManager, DiscoveryManager>();
            container.RegisterType<IGroupManager, GroupManager>();
            container.RegisterType<IPolicyManager, PolicyManager>();
            container.RegisterType<ITemplateManager, TemplateManager>();
            container.RegisterType<IDeviceReportManager, DeviceReportManager>();
            container.RegisterType<IRecommendationsScore, RecommendationsScoreManager>();
            container.RegisterType<IScheduledReportsManager, ScheduledReportsManager>();
            container.RegisterType<IAppSettingsManager, AppSettingsManager>();
            container.RegisterType<IInstantOnSettings, InstantOnSettingsManager>();
            container.RegisterType<IProductInfo, ProductInfoManager>();
            container.RegisterType<ISmtpSettingsManager, SmtpSettingsManager>();
            container.RegisterType<ITaskManager, TaskManager>();
            container.RegisterType<IUser, User>();
            container.RegisterType<IDisplayStringsManager, DisplayStringsManager>();
            return container;
        }
    }
}
