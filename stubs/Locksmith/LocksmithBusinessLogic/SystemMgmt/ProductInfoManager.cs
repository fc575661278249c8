// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
namespace LocksmithBusinessLogic.SystemMgmt
{
    public class ProductInfoManager : IProductInfo
    {
        public ProductInfo GetProductInfo()
        {
            return new ProductInfo
            {
                Name = "IXVEVO JetAdvantage Security Manager",
                Version = typeof(ProductInfoManager).Assembly.GetName().Version.ToString(),
                Copyright = "© Copyright 2018 Northwind Labs."
            };
        }
    }
}
