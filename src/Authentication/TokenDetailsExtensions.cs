/*
 * Converts between the web TokenDetails contract and the business-layer TokenDetailsVO, copying
 * the token, its type and its usage type. Creation and expiry times are not part of the mapping,
 * so callers that store tokens set them on the result.
 */
using BusinessObjects;
using BusinessObjects.LocksmithExceptions;
using LocksmithBusinessLogic.Authentication;
using Microsoft.Practices.Unity.Utility;

namespace IXVEVO.Selbelia.Web.Authentication
{
    public static class TokenDetailsExtensions
    {
        public static TokenDetailsVO ToSELBELIATokenVO(this TokenDetails selbeliaToken)
        {
            var selbeliaTokenVO = new TokenDetailsVO
            {
                Token = selbeliaToken.Token,
                TokenType = selbeliaToken.TokenType,
                TokenUsageType = selbeliaToken.TokenUsageType
            };
            return selbeliaTokenVO;
        }

        public static TokenDetails ToWebSELBELIAToken(this TokenDetailsVO selbeliaTokenVO)
        {
            Guard.ArgumentNotNull(selbeliaTokenVO, "selbeliaTokenVO");

            var selbeliaToken = new TokenDetails
            {
               Token = selbeliaTokenVO.Token,
               TokenType = selbeliaTokenVO.TokenType,
               TokenUsageType= selbeliaTokenVO.TokenUsageType
            };
            return selbeliaToken;
        }
    }
}
