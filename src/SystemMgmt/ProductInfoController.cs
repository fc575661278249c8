using System.Web.Http;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    using IXVEVO.Selbelia.Web.Authentication;
    using LocksmithBusinessLogic.SystemMgmt;

    /// <summary>
    /// API for handling product information.
    /// </summary>
    public class ProductInfoController : ApiController
    {
        private readonly IProductInfo productInfoManager;

        /// <summary>
        /// Constructor for the ProductInfoController.
        /// </summary>
        public ProductInfoController(IProductInfo productInfo)
        {
            // The manager is supplied through constructor injection.
            productInfoManager = productInfo;
        }

        /// <summary>
        /// UI uses this API to get Product Info.
        /// </summary>
        [HttpGet]
        [Route("api/v1/productInfo")]
        [RequirePermission(global::Common.PermissionsType.GetProductInfo)]  
        public ProductInfo Get()
        {
            var blProductInfo = productInfoManager.GetProductInfo();
            // A null result from the manager throws ArgumentNullException in the mapping.
            return ProductInfoExtensions.ToWebProductInfo(blProductInfo);
        }
    }
}
