// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;

namespace LocksmithBusinessLogic.SystemMgmt
{
    public class SmtpSettingsManager : ISmtpSettingsManager
    {
        public IEnumerable<SmtpSettings> GetSmtpSettings()
        {
            throw new NotImplementedException();
        }

        public void UpdateSmtpSettings(Guid id, SmtpSettings smtpSettings)
        {
            throw new NotImplementedException();
        }

        public SmtpSettingsVerificationResult VerifySmtpSettings(Guid id)
        {
            throw new NotImplementedException();
        }

        public SmtpSettingsVerificationResult VerifySmtpSettings(SmtpSettings smtpSettings)
        {
            throw new NotImplementedException();
        }
    }
}
