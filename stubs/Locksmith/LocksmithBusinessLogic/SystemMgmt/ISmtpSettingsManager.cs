// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;

namespace LocksmithBusinessLogic.SystemMgmt
{
    public interface ISmtpSettingsManager
    {
        IEnumerable<SmtpSettings> GetSmtpSettings();

        void UpdateSmtpSettings(Guid id, SmtpSettings smtpSettings);

        SmtpSettingsVerificationResult VerifySmtpSettings(Guid id);

        SmtpSettingsVerificationResult VerifySmtpSettings(SmtpSettings smtpSettings);
    }
}
