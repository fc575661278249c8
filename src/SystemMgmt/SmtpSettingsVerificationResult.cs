/*
 * The response shape for an SMTP verification; its setters are internal, so SmtpSettingsExtensions
 * fills it and request data cannot.
 */
namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    using System.Runtime.Serialization;
    using global::Common;

    public class SmtpSettingsVerificationResult
    {
        [DataMember]
        public SettingStatus Status { get; internal set; }

        [DataMember]
        public string ErrorCode { get; internal set; }

        [DataMember]
        public string ErrorMessage { get; internal set; }
    }
}
