using System.Web.Http;
using Common;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.PolicyMgmt;
using Newtonsoft.Json;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    /// <summary>
    /// Retrieves policy metadata
    /// </summary>
    [AllowAnonymous]
    [RequirePermission(PermissionsType.CheckSoftwarePermissionAssigment)]	
    public class PolicyMetadataController : ApiController
    {
        private readonly IPolicyManager policyManager;

        /// <summary>
        /// constructor is called for every request
        /// </summary>
        /// <param name="policyManager">injected</param>
        public PolicyMetadataController(IPolicyManager policyManager)
        {
            this.policyManager = policyManager;
        }

        /// <summary>
        /// Returns policy metadata. Valid Values for type: General
        /// </summary>
        /// <param name="type">The type</param>
        /// <returns>Returns policy metadata</returns>
        [HttpGet]
        [Route("api/v1/policyMetadata")]
        public string Get([FromUri] PolicyMetadataType type)
        {
            // The XML from the manager is turned into JSON text. Because the action returns a
            // string, the client receives that JSON as an encoded string value.
            var policyMetadata = policyManager.GetPolicyMetadata(type);
            return JsonConvert.SerializeXmlNode(policyMetadata);
        }
    }
}
