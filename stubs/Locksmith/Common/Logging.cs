// Stand-in for the product library namespace Common.LocksmithLog (called by the web app; written from its callers).
using System;
using System.Configuration;
using log4net;
using log4net.Config;

namespace Common.LocksmithLog
{
    /// <summary>The web application's log, handed on to log4net's "WebLogger".</summary>
    public static class WebLogger
    {
        private static readonly ILog Log = LogSetup.Get("WebLogger");

        public static void Debug(string message) => Log.Debug(message);

        public static void Info(string message) => Log.Info(message);

        public static void Warn(string message) => Log.Warn(message);

        public static void Error(string message) => Log.Error(message);

        public static void Error(string message, Exception ex) => Log.Error(message, ex);
    }

    /// <summary>The service log, handed on to log4net's "ServiceLogger".</summary>
    public static class ServiceLogger
    {
        private static readonly ILog Log = LogSetup.Get("ServiceLogger");

        public static void Error(string message) => Log.Error(message);
    }

    internal static class LogSetup
    {
        /// <summary>Reads the application's log4net section once, unless log4net is already configured.</summary>
        static LogSetup()
        {
            var repository = LogManager.GetRepository(typeof(LogSetup).Assembly);
            if (!repository.Configured && ConfigurationManager.GetSection("log4net") != null)
            {
                XmlConfigurator.Configure(repository);
            }
        }

        internal static ILog Get(string name) => LogManager.GetLogger(typeof(LogSetup).Assembly, name);
    }
}
