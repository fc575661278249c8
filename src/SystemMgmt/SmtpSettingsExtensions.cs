/*
 * Maps SMTP settings and verification results between the business-layer types (alias BL) and the
 * web types returned by the API. ToWebSmtpSettings and the verification mapper copy field by
 * field, and ToWebSmtpSettings includes Id. ToBLSmtpSettings goes the other way but leaves Id
 * unset, so callers pass the ID separately. It also converts the web flags with Convert.ToBoolean
 * and copies Port only when one was given.
 */
namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    using BL = LocksmithBusinessLogic.SystemMgmt;

    public static class SmtpSettingsExtensions
    {
        /// <summary>
        /// The web result has internal setters, so this mapper is how its Status, ErrorCode and
        /// ErrorMessage get filled.
        /// </summary>
        public static SmtpSettingsVerificationResult ToWebSmtpSettingsVerificationResult(this BL.SmtpSettingsVerificationResult smtpSettingsVerificationResultBL)
        {
            return new SmtpSettingsVerificationResult
            {
                Status = smtpSettingsVerificationResultBL.Status,
                ErrorCode = smtpSettingsVerificationResultBL.ErrorCode,
                ErrorMessage = smtpSettingsVerificationResultBL.ErrorMessage
            };
        }

        public static SmtpSettings ToWebSmtpSettings(this BL.SmtpSettings smtpSettings)
        {
            var webSmtpSettings = new SmtpSettings
                                  {
                                      Id = smtpSettings.Id,
                                      Server = smtpSettings.Server,
                                      Port = smtpSettings.Port,
                                      Domain = smtpSettings.Domain,
                                      EnableSsl = smtpSettings.EnableSsl,
                                      FromAddress = smtpSettings.FromAddress,
                                      Password = smtpSettings.Password,
                                      Recipients = smtpSettings.Recipients,
                                      UseDefaultCredentials = smtpSettings.UseDefaultCredentials,
                                      Username = smtpSettings.Username,
                                      Subject = smtpSettings.Subject
                                  };

            return webSmtpSettings;        
        }

        public static BL.SmtpSettings ToBLSmtpSettings(this SmtpSettings smtpSettings)
        {
            var blSmtpSettings = new BL.SmtpSettings
                                 {
                                     Server = smtpSettings.Server,
                                     Domain = smtpSettings.Domain,
                                     EnableSsl = System.Convert.ToBoolean(smtpSettings.EnableSsl),
                                     FromAddress = smtpSettings.FromAddress,
                                     Password = smtpSettings.Password,
                                     Recipients = smtpSettings.Recipients,
                                     UseDefaultCredentials = System.Convert.ToBoolean(smtpSettings.UseDefaultCredentials),
                                     Username = smtpSettings.Username,
                                     Subject = smtpSettings.Subject
                                 };
            // Port is nullable on the web side; when it is absent, the business object keeps
            // whatever Port value it starts with instead of receiving zero.
            if (smtpSettings.Port.HasValue)
                blSmtpSettings.Port = smtpSettings.Port.Value;

            return blSmtpSettings;
        }
    }
}
