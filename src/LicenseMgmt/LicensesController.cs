/*
 * Serves license details and license uploads over HTTP by forwarding each request to a service
 * client that is created and disposed within that call. GET needs the
 * CheckSoftwarePermissionAssigment permission, and POST checks its body before forwarding it.
 * Static extensions copy license details and license data between the web and business-layer
 * models.
 */
using System.Web.Http;
using Common;
using IXVEVO.Selbelia.Web.Authentication;
using IXVEVO.Selbelia.Web.ServiceProxy;
using Microsoft.Practices.Unity.Utility;

namespace IXVEVO.Selbelia.Web.LicenseMgmt
{
    /// <summary>
    /// Getting the license details requires the CheckSoftwarePermissionAssigment permission
    /// </summary>
    public class LicensesController : ApiController
    {
        /// <summary>
        /// c'tor is called for each request
        /// </summary>
        public LicensesController()
        {
        }

        /// <summary>        
        /// Get license details
        /// </summary>
        /// <returns>License details</returns>
        [RequirePermission(PermissionsType.CheckSoftwarePermissionAssigment)]
        [Route("api/v1/licenses")]
        [HttpGet]
        public LicenseDetails Get()
        {
            // The using block disposes the client even if the service call throws.
            using (var proxy = new LocksmithServiceClient())
            {
                return proxy.GetLicenseDetails();
            }
        }

        /// <summary>
        /// Add new License(s)
        /// </summary>
        /// <param name="licenseFileData">License File Data</param>
        /// <returns>Status of the operation</returns>
        [Route("api/v1/licenses")]
        [HttpPost]	
        public Status Post(LicenseFileData licenseFileData)
        {
            // A null or empty body is rejected before any service call is made.
            Guard.ArgumentNotNull(licenseFileData, "licenseFileData");
            Guard.ArgumentNotNullOrEmpty(licenseFileData.LicenseData, "licenseFileData.LicenseData");

            using (var proxy = new LocksmithServiceClient())
            {
                // Returning inside the using block still disposes the client once the result is
                // obtained.
                return proxy.AddLicense(licenseFileData);
            }
        }
    }

    public static class LicensesExtensions
    {
        public static LicenseDetails ToWebLicenseDetails(this LocksmithBusinessLogic.LicenseMgmt.LicenseDetails licenseDetails)
        {
            // Copies each field one by one, so a field added to either type must also be added
            // here.
            return new LicenseDetails { TotalLicenses = licenseDetails.TotalLicenses, LicensesAssigned = licenseDetails.LicensesAssigned, LicensesAvailable = licenseDetails.LicensesAvailable, NumberDaysUntilLicenseExpire = licenseDetails.NumberDaysUntilLicenseExpire, LicenseServerConnectionStatus = licenseDetails.LicenseServerConnectionStatus, LastTimeConnectedToLicenseServer = licenseDetails.LastTimeConnectedToLicenseServer, LicenseType = licenseDetails.LicenseType };
        }

        public static LocksmithBusinessLogic.LicenseMgmt.LicenseFileData ToBLLicenseFileData(this LicenseFileData licenseFileData)
        {
            // LicenseData has an internal getter, so only code in this assembly, like this method,
            // can read it.
            return new LocksmithBusinessLogic.LicenseMgmt.LicenseFileData { LicenseData = licenseFileData.LicenseData };
        }
    }
}
