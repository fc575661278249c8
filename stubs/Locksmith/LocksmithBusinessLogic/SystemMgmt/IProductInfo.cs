// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.SystemMgmt), written from its callers in src/.
namespace LocksmithBusinessLogic.SystemMgmt
{
    public interface IProductInfo
    {
        ProductInfo GetProductInfo();
    }
}
