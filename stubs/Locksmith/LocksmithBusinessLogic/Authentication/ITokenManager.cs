// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.Authentication), written from its callers in src/.
using BusinessObjects;

namespace LocksmithBusinessLogic.Authentication
{
    public interface ITokenManager
    {
        void StoreToken(TokenDetailsVO token);

        bool IsTokenValid(TokenDetailsVO token);

        void RevokeToken(TokenDetailsVO token);
    }
}
