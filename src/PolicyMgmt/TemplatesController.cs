/*
 * Serves the policy template names available under the current license. The controller asks the
 * license service for the license type and passes it to the injected template manager.
 * TemplatesExtensions holds a separate filter that turns business templates into web Template
 * objects according to the license.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Common;
using LocksmithBusinessLogic.PolicyMgmt;
using Common;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    public class TemplatesController : ApiController
    {
        private readonly ITemplateManager templateManager;
        public TemplatesController(ITemplateManager templateManager)
        {
            this.templateManager = templateManager;
        }

        [Route("api/v1/templates")]
        [HttpGet]
        public List<string> Get()
        {
            // Full is only a starting value; it is replaced by the service's answer before use.
            LicenseType licenseType = LicenseType.Full;
            using (var lsBusinessLogicProxy = new ServiceProxy.LocksmithServiceClient())
            {
                LicenseMgmt.LicenseDetails licenseDetails = lsBusinessLogicProxy.GetLicenseDetails();
                licenseType = licenseDetails.LicenseType;
            }
            var result = templateManager.GetPolicyTemplates(licenseType);
            return result;
        }
    }

    public static class TemplatesExtensions
    {
        public static List<Template> ConvertToWebTemplate(IList<LocksmithBusinessLogic.PolicyMgmt.Template> templateVOs, LicenseType licenseType)
        {
            List<Template> templates = new List<Template>();
            foreach (var templateVO in templateVOs)
            {
                // A license other than Full keeps every template, and a Full license keeps only
                // the template with this exact name. Example: under Full, a template A plus the
                // named one give a list containing only the named one.
                if(licenseType != LicenseType.Full || templateVO.Name.Equals("PolicySetHPDemo"))
                {
                    Template template = new Template();
                    template.Name = templateVO.Name;
                    templates.Add(template);
                }
            }
            return templates;
        }

    }
}
