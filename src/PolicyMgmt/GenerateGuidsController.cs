using System;
using System.Collections.Generic;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;
using Common;
using LocksmithBusinessLogic.PolicyMgmt;

namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    /// <summary>
    /// Generates random guids to be used in policy
    /// </summary>
    [RequirePermission(PermissionsType.CheckSoftwarePermissionAssigment)]
    [AllowAnonymous]
    public class GenerateGuidsController : ApiController
    {
        private readonly IPolicyManager policyManager;

        /// <summary>
        /// constructor is called for every request
        /// </summary>
        /// <param name="policyManager">injected</param>
        public GenerateGuidsController(IPolicyManager policyManager)
        {
            this.policyManager = policyManager;
        }

        /// <summary>
        /// Generate and return the specified number of Guids
        /// </summary>
        /// <param name="numberOfGuids">number of guids to generate</param>
        /// <returns>list of newly generated guids</returns>
        [HttpGet]
        [Route("api/v1/generateGuids")]
        public List<Guid> Get([FromUri]int numberOfGuids)
        {
            // Counts of zero or less are rejected before anything is allocated.
            if (numberOfGuids < 1)
            {
                throw new ArgumentException("Number of Guids should be greater than 0.");
            }

            var generatedGuids = new List<Guid>();
            for (var i = 0; i < numberOfGuids; i++)
            {
                // Each Guid.NewGuid call is independent. The list is not checked for duplicates.
                generatedGuids.Add(Guid.NewGuid());
            }
            return generatedGuids;
        }
    }
}
