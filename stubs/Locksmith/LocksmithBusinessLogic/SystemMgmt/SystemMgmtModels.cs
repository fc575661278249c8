// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using Common;

namespace LocksmithBusinessLogic.SystemMgmt
{
    public class AppSettings
    {
        public Guid Id { get; set; }
        public bool? EnableRemediation { get; set; }
        public bool? ResolveIpToHostName { get; set; }
    }

    /// <summary>
    /// Instant-On (HDAP auto-discovery) settings; also a parameter of the Locksmith service.
    /// </summary>
    public class InstantOnSettings
    {
        public Guid Id { get; set; }
        public bool? EnableInstantOn { get; set; }
        public HdapAuthenticationMode AuthenticationMode { get; set; }
        public string CertificateThumbprint { get; set; }
        public bool UseDeviceSerialNumberList { get; set; }
        public List<string> DeviceSerialNumbers { get; set; }
        public bool EnableAutomaticRemediation { get; set; }
        public Guid PolicyId { get; set; }
    }

    public class ProductInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string Copyright { get; set; }
    }

    public class SmtpSettings
    {
        public Guid Id { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public bool EnableSsl { get; set; }
        public string Domain { get; set; }
        public bool UseDefaultCredentials { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FromAddress { get; set; }
        public List<string> Recipients { get; set; }
        public string Subject { get; set; }
    }

    public class SmtpSettingsVerificationResult
    {
        public SettingStatus Status { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
