// Stand-in for the product's BusinessObjects library, written from its callers in src/.
using System;

namespace BusinessObjects
{
    /// <summary>An issued OAuth token as the token manager stores it.</summary>
    public class TokenDetailsVO
    {
        public string Token { get; set; }
        public Common.TokenType TokenType { get; set; }
        public Common.TokenUsageType TokenUsageType { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime ExpiryTime { get; set; }
    }
}
