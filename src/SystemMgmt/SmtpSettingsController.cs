/*
 * Exposes the SMTP mail settings over HTTP, and every action requires the AdminBminsight
 * permission. Each action converts between the web type and the business-layer type with
 * SmtpSettingsExtensions and delegates to the injected ISmtpSettingsManager. There are two verify
 * actions. One tests settings already stored under an ID, and the other tests settings sent in the
 * body without saving them.
 */
namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Http;

    using IXVEVO.Selbelia.Web.Authentication;

    using LocksmithBusinessLogic.SystemMgmt;

    using Microsoft.Practices.Unity.Utility;

    using global::Common;

    public class SmtpSettingsController : ApiController
    {
        private readonly ISmtpSettingsManager smtpSettingsManager;

        public SmtpSettingsController(ISmtpSettingsManager smtpSettingsManager)
        {
            this.smtpSettingsManager = smtpSettingsManager;
        }

        [HttpGet]
        [PublicApi]
        [RequirePermission(PermissionsType.AdminBminsight)]
        [Route("api/v1/smtpSettings")]
        public IEnumerable<SmtpSettings> Get()
        {
            var dlSmtpSettings = smtpSettingsManager.GetSmtpSettings();
            // Select is lazy, so each item is mapped when the response is serialized rather than
            // here.
            return dlSmtpSettings.Select(smtpSettings => smtpSettings.ToWebSmtpSettings());
        }

        [HttpPut]
        [PublicApi]
        [RequirePermission(PermissionsType.AdminBminsight)]
        [Route("api/v1/smtpSettings/{id:guid}")]
        public void Put(Guid id, SmtpSettings smtpSettings)
        {
            Guard.ArgumentNotNull(smtpSettings, "smtpSettings");
            // The ID travels separately because ToBLSmtpSettings does not copy Id into the
            // business object.
            smtpSettingsManager.UpdateSmtpSettings(id, smtpSettings.ToBLSmtpSettings());
        }

        [HttpPost]
        [PublicApi]
        [RequirePermission(PermissionsType.AdminBminsight)]
        [Route("api/v1/smtpSettings/{id:guid}/verify")]
        public SmtpSettingsVerificationResult VerifySmtpSettings(Guid id)
        {
            var actionResult = smtpSettingsManager.VerifySmtpSettings(id);
            return (actionResult.ToWebSmtpSettingsVerificationResult());
        }

        [HttpPost]
        [PublicApi]
        [RequirePermission(PermissionsType.AdminBminsight)]
        [Route("api/v1/smtpSettings/verify")]
        public SmtpSettingsVerificationResult VerifySmtpSettings(SmtpSettings smtpSettings)
        {
            // The settings are converted and tested as sent; this action stores nothing.
            var actionResult = smtpSettingsManager.VerifySmtpSettings(smtpSettings.ToBLSmtpSettings());
            return (actionResult.ToWebSmtpSettingsVerificationResult());
        }
    }
}
