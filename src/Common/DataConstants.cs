namespace IXVEVO.Selbelia.Web.Common
{
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Mail;
    using System.Web.Configuration;
    using global::Common.LocksmithLog;

    /// <summary>
    /// Class containing system wide logging and web related constants.
    /// </summary>
    public static class DataConstants
    {
        /// <summary>
        /// The product name.
        /// </summary>
        public static string ProductName = "IXVEVO JetAdvantage Security Manager";

        /// <summary>
        ///    URL for Token or Web API
        /// </summary>
        public static string TokenUrl = "/api/v1/signIn";

        /// <summary>
        ///     Default access token expiry time in minutes.
        /// </summary>
        private static int DefaultAccessTokenExpiryTimeInMins = 10;

        /// <summary>
        ///     access token expiry time in minutes.
        /// </summary>
        public static int AccessTokenExpiryTimeInMins = 10;

        /// <summary>
        ///     Default refresh token expiry time in minutes.
        /// </summary>
        private static int DefaultRefreshTokenExpiryTimeInMins = 60;

        /// <summary>
        ///     refresh token expiry time in minutes.
        /// </summary>
        public static int RefreshTokenExpiryTimeInMins = 60;

        /// <summary>
        /// Default max file Upload Size In Bytes
        /// </summary>
        private static int DefaultMaxFileUploadSizeInBytes = 26214400;

        /// <summary>
        /// Max file Upload Size In Bytes
        /// </summary>
        public static int MaxFileUploadSizeInBytes = 26214400;

        /// <summary>
        /// Default Client Idle Time In Mins
        /// </summary>
        private static int DefaultClientIdleTimeInMins = 20;

        /// <summary>
        /// Client Idle Time In Mins
        /// </summary>
        public static int ClientIdleTimeInMins = 20;

        /// <summary>
        /// Default Enable client idle time out value
        /// </summary>
        private static bool DefaultEnableClientIdleTimeOut = true;

        /// <summary>
        /// Enable client idle time out value
        /// </summary>
        public static bool EnableClientIdleTimeOut = true;
        /// <summary>
        /// Default windows authentication enable value
        /// </summary>
        private static bool DefaultWindowsAuthenticationEnabled = false;

        /// <summary>
        /// Windows autentication enabled
        /// </summary>
        public static bool WindowsAuthenticationEnabled = false;

        /// <summary>
        /// Default Enable API documentation value
        /// </summary>
        private static bool DefaultEnableApiDocumentation = false;

        /// <summary>
        /// Enable API documentation value
        /// </summary>
        public static bool EnableApiDocumentation = false;

        /// <summary>
        /// Default Domain or server name
        /// </summary>
        private static string DefaultDomainOrServerName = string.Empty;

        /// <summary>
        /// Domain or server name
        /// </summary>
        public static string DomainOrServerName = string.Empty;

        /// <summary>
        /// Default distinguished name
        /// </summary>
        private static string DefaultDistinguishedName = string.Empty;

        /// <summary>
        /// Distinguished name
        /// </summary>
        public static string DistinguishedName = string.Empty;

        /// <summary>
        /// Default value for including non-public APIs in the API explorer
        /// </summary>
        private static bool DefaultIncludeNonPublicApiInApiExplorer = false;

        /// <summary>
        /// Include non-public APIs in the API explorer
        /// </summary>
        public static bool IncludeNonPublicApiInApiExplorer = false;

        /// <summary>
        ///     Default 'ShowExceptionTrace' value is false - show full stack trace upon web API exceptions
        /// </summary>
        public static bool ShowExceptionTrace = false;

        /// <summary>
        /// Default 'ShowExceptionTrace' value is false - show full stack trace upon web API exceptions
        /// </summary>
        private const bool DefaultShowExceptionTrace = false;

        /// <summary>
        /// Allows the override of some of the web DataConstants (and corresponding wcf ones) from the web config file.
        /// </summary>
        public static void InitializeFromWebAppConfig()
        {
            WebLogger.Debug("WebAPI - DataConstants - In method InitializeFromWebAppConfig()- Started.");
            // Each setting falls back to its default when the key is absent or cannot be parsed.
            SetBoolSetting("WindowsAuthenticationEnabled", DefaultWindowsAuthenticationEnabled, out WindowsAuthenticationEnabled);
            SetBoolSetting("EnableApiDocumentation", DefaultEnableApiDocumentation, out EnableApiDocumentation);
            SetBoolSetting("IncludeNonPublicApiInApiExplorer", DefaultIncludeNonPublicApiInApiExplorer, out IncludeNonPublicApiInApiExplorer);
            SetBoolSetting("ShowExceptionTrace", DefaultShowExceptionTrace, out ShowExceptionTrace);
            // Zero or negative values fall back to the default silently, with no event log entry.
            SetPositiveNonZeroIntSetting("AccessTokenExpiryTimeInMins", DefaultAccessTokenExpiryTimeInMins, out AccessTokenExpiryTimeInMins);
            SetPositiveNonZeroIntSetting("RefreshTokenExpiryTimeInMins", DefaultRefreshTokenExpiryTimeInMins, out RefreshTokenExpiryTimeInMins);
            SetPositiveNonZeroIntSetting("MaxFileUploadSize", DefaultMaxFileUploadSizeInBytes, out MaxFileUploadSizeInBytes);
            SetPositiveNonZeroIntSetting("AutoLogoutAfter", DefaultClientIdleTimeInMins, out ClientIdleTimeInMins);
            // Must be read after the token expiries, because disabling auto-logout overrides them
            // below.
            SetBoolSetting("AutoLogoutEnabled", DefaultEnableClientIdleTimeOut, out EnableClientIdleTimeOut);
            if (!EnableClientIdleTimeOut)
            {
                // 525600 minutes is 365 days and 630720 minutes is 438 days, so tokens last far
                // longer than any idle session.
                AccessTokenExpiryTimeInMins = 525600;
                RefreshTokenExpiryTimeInMins = 630720;
            }
            // A present but empty value is kept as an empty string, not replaced by the default.
            SetStringSetting("DomainOrServerName", DefaultDomainOrServerName, out DomainOrServerName);
            SetStringSetting("DistinguishedName", DefaultDistinguishedName, out DistinguishedName);
            WebLogger.Debug("WebAPI - DataConstants - In method InitializeFromWebAppConfig()- Finished.");
        }

        /// <summary>
        /// Method to check the availablility of appsettings key.
        /// </summary>
        /// <param name="key">App setting key to check.</param>
        /// <returns>TRUE if present false otherwise.</returns>
        public static bool AppSettingsKeyExists(string key)
        {
            // True for a key present with an empty value; only a missing key gives false.
            return !(WebConfigurationManager.AppSettings[key] == null);
        }

        private static void SetStringSetting(string settingName, string defaultValue, out string memberSetting)
        {
            memberSetting = WebConfigurationManager.AppSettings[settingName];
            // Surrounding whitespace is removed so stray spaces in the config file do not reach
            // callers.
            memberSetting = memberSetting != null ? memberSetting.Trim() : defaultValue;
        }

        private static void SetBoolSetting(string settingName, bool defaultValue, out bool memberSetting)
        {
            bool success = false;
            memberSetting = defaultValue;
            string configSetting = WebConfigurationManager.AppSettings[settingName];
            if (configSetting != null)
            {
                // TryParse writes false into the output on failure, so the default is restored
                // below.
                success = bool.TryParse(configSetting, out memberSetting);
                if (!success)
                {
                    string eventLogMessage = "Locksmith Web.Config setting for " + settingName + " - conversion error - value should be bool, got " + configSetting;
                    EventLog.WriteEntry(DataConstants.ProductName, eventLogMessage, EventLogEntryType.Warning);
                }
            }
            if (!success)
            {
                memberSetting = defaultValue;
            }
        }

        private static void SetIntSetting(string settingName, int defaultValue, out int memberSetting)
        {
            bool success = false;
            memberSetting = defaultValue;
            string configSetting = WebConfigurationManager.AppSettings[settingName];
            if (configSetting != null)
            {
                // TryParse writes 0 into the output on failure, so the default is restored below.
                success = int.TryParse(configSetting, out memberSetting);
                if (!success)
                {
                    string eventLogMessage = "Locksmith App.Config setting for " + settingName + " - conversion error - value should be int, got " + configSetting;
                    EventLog.WriteEntry(DataConstants.ProductName, eventLogMessage, EventLogEntryType.Warning);
                }
            }
            if (!success)
            {
                memberSetting = defaultValue;
            }
        }

        private static void SetPositiveNonZeroIntSetting(string settingName, int defaultValue, out int memberSetting)
        {
            bool success = false;
            memberSetting = defaultValue;
            string configSetting = WebConfigurationManager.AppSettings[settingName];
            if (configSetting != null)
            {
                success = int.TryParse(configSetting, out memberSetting);
                if (!success)
                {
                    string eventLogMessage = "Locksmith App.Config setting for " + settingName + " - conversion error - value should be int, got " + configSetting;
                    EventLog.WriteEntry(DataConstants.ProductName, eventLogMessage, EventLogEntryType.Warning);
                }
            }
            // Also rejects values that parsed cleanly but are not positive, e.g. "0" or "-5".
            if (!success || memberSetting <= 0)
            {
                memberSetting = defaultValue;
            }
        }

        private static void SetURLSetting(string settingName, string defaultValue, out string memberSetting)
        {
            bool success = false;
            memberSetting = defaultValue;
            string rejectionReason = string.Empty;
            string configSetting = WebConfigurationManager.AppSettings[settingName];
            if (configSetting != null)
            {
                try
                {
                    // Only https is accepted; a value with no scheme is given http by UriBuilder
                    // and so is rejected.
                    success = Uri.UriSchemeHttps.Equals(new UriBuilder(configSetting).Scheme);
                    if (!success)
                    {
                        rejectionReason = "Is not a valid HTTPS URL";
                    }
                }
                catch (UriFormatException)
                {
                    rejectionReason = "Is not a valid URL";
                }
                catch (WebException webException)
                {
                    success = false;
                    switch (webException.Status)
                    {
                        case WebExceptionStatus.TrustFailure:
                            rejectionReason = "URL does not comply to IXVEVO security standards. - Certificate Not Trusted";
                            break;

                        case WebExceptionStatus.Timeout:
                            rejectionReason = "Could not connect to the URL site.The connection timed out.";
                            break;
                    }
                }
                catch (Exception e)
                {
                    success = false;
                    rejectionReason = e.Message;
                }

                // The event log entry is written only when the key was present but rejected.
                if (success)
                {
                    memberSetting = configSetting;
                }
                else
                {
                    // Only log to event log if not success and the URL was specifed
                    string eventLogMessage = "Locksmith App.Config setting for " + settingName + " : " + configSetting + " - " + rejectionReason;
                    EventLog.WriteEntry(DataConstants.ProductName, eventLogMessage, EventLogEntryType.Warning);
                }
            }
            if (!success)
            {
                memberSetting = defaultValue;
            }
        }

        private static void SetTimeSpanSetting(string settingName, TimeSpan defaultValue, out TimeSpan memberSetting)
        {
            bool success = false;
            memberSetting = defaultValue;
            string configSetting = WebConfigurationManager.AppSettings[settingName];
            if (configSetting != null)
            {
                // Accepts TimeSpan text such as "00:30:00"; on failure the output is zero and the
                // default is restored below.
                success = TimeSpan.TryParse(configSetting, out memberSetting);
                if (!success)
                {
                    string eventLogMessage = "Locksmith App.Config setting for " + settingName + " - conversion error - value should be TimeSpan, got " + configSetting;
                    EventLog.WriteEntry(DataConstants.ProductName, eventLogMessage, EventLogEntryType.Warning);
                }
            }
            if (!success)
            {
                memberSetting = defaultValue;
            }
        }
    }
}
