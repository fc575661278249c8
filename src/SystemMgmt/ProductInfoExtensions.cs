/*
 * Maps the business-layer product information to the web model returned by the product-info API.
 */
using Microsoft.Practices.Unity.Utility;
using BL = LocksmithBusinessLogic.SystemMgmt;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
   public static class ProductInfoExtensions
    {
        /// <summary>
        /// Converts BL ProductInfo object to Webmodel ProductInfo.
        /// </summary>
        public static ProductInfo ToWebProductInfo(this BL.ProductInfo blProductInfo)
        {
            // A null argument throws ArgumentNullException instead of producing an empty model.
            Guard.ArgumentNotNull(blProductInfo, "blProductInfo");

            return new ProductInfo
            {
                Name = blProductInfo.Name,
                Version = blProductInfo.Version,
                Copyright = blProductInfo.Copyright
            };
        }
    }
}
