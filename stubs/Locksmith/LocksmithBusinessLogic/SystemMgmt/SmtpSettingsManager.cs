// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using Common;
using Common.AuditLogging;
using LocksmithCore;

namespace LocksmithBusinessLogic.SystemMgmt
{
    /// <summary>
    /// The one SMTP settings record (replaced whole, never changed in place). Verifying sends a test
    /// mail through the server to the recipients; any failure is answered as a failed result.
    /// </summary>
    public class SmtpSettingsManager : ISmtpSettingsManager
    {
        private const int TimeoutMilliseconds = 15000;

        public IEnumerable<SmtpSettings> GetSmtpSettings()
        {
            lock (Store.Sync)
            {
                return new[] { Store.SmtpSettings };
            }
        }

        public void UpdateSmtpSettings(Guid id, SmtpSettings smtpSettings)
        {
            var settings = Checked(smtpSettings);
            lock (Store.Sync)
            {
                if (Store.SmtpSettings.Id != id)
                {
                    throw new ExceptionNotFound("Unknown SMTP settings " + id);
                }

                settings.Id = id;
                Store.SmtpSettings = settings;
            }

            BizLogicMgr.AuditLog.Info("SMTP settings updated", LogUtils.GetUserName(), LogUtils.GetIPAddress(), AuditLoggingOutcome.Success);
        }

        public SmtpSettingsVerificationResult VerifySmtpSettings(Guid id)
        {
            SmtpSettings settings;
            lock (Store.Sync)
            {
                if (Store.SmtpSettings.Id != id)
                {
                    throw new ExceptionNotFound("Unknown SMTP settings " + id);
                }

                settings = Store.SmtpSettings;
            }

            return Send(settings);
        }

        public SmtpSettingsVerificationResult VerifySmtpSettings(SmtpSettings smtpSettings)
        {
            return Send(Checked(smtpSettings));
        }

        /// <summary>
        /// A copy of the settings with the port in range (none given: 25) and no null text or list.
        /// </summary>
        private static SmtpSettings Checked(SmtpSettings s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("smtpSettings");
            }

            if (s.Port < 0 || s.Port > 65535)
            {
                throw new ArgumentOutOfRangeException("Port", "The port must be between 1 and 65535.");
            }

            return new SmtpSettings
            {
                Server = s.Server ?? string.Empty, Port = s.Port == 0 ? 25 : s.Port, EnableSsl = s.EnableSsl, Domain = s.Domain ?? string.Empty,
                UseDefaultCredentials = s.UseDefaultCredentials, Username = s.Username ?? string.Empty, Password = s.Password ?? string.Empty,
                FromAddress = s.FromAddress ?? string.Empty, Recipients = (s.Recipients ?? new List<string>()).Where(r => !string.IsNullOrWhiteSpace(r)).ToList(), Subject = s.Subject ?? string.Empty
            };
        }

        private static SmtpSettingsVerificationResult Send(SmtpSettings s)
        {
            string code = null, message = null;
            if (string.IsNullOrWhiteSpace(s.Server))
            {
                code = "NoServer";
                message = "No SMTP server is configured.";
            }
            else if (s.Recipients.Count == 0)
            {
                code = "NoRecipients";
                message = "No recipients are configured.";
            }
            else
            {
                try
                {
                    using (var client = new SmtpClient(s.Server, s.Port) { EnableSsl = s.EnableSsl, Timeout = TimeoutMilliseconds })
                    using (var mail = new MailMessage())
                    {
                        client.UseDefaultCredentials = s.UseDefaultCredentials;
                        if (!s.UseDefaultCredentials && s.Username.Length > 0)
                        {
                            client.Credentials = new NetworkCredential(s.Username, s.Password, s.Domain);
                        }

                        mail.From = new MailAddress(s.FromAddress.Length > 0 ? s.FromAddress : "noreply@localhost");
                        s.Recipients.ForEach(r => mail.To.Add(r));
                        mail.Subject = s.Subject.Length > 0 ? s.Subject : "SMTP settings test";
                        mail.Body = "This test mail confirms the SMTP settings of the security manager.";
                        client.Send(mail);
                    }
                }
                catch (Exception e)
                {
                    code = e is SmtpException ? ((SmtpException)e).StatusCode.ToString() : e.GetType().Name;
                    message = e.InnerException == null ? e.Message : e.Message + " " + e.InnerException.Message;
                }
            }

            BizLogicMgr.AuditLog.Info("SMTP settings verified" + (code == null ? string.Empty : ": " + code), LogUtils.GetUserName(), LogUtils.GetIPAddress(), code == null ? AuditLoggingOutcome.Success : AuditLoggingOutcome.Failure);
            return new SmtpSettingsVerificationResult { Status = code == null ? SettingStatus.Success : SettingStatus.Failure, ErrorCode = code, ErrorMessage = message };
        }
    }
}
