// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
using System;
using System.Collections.Generic;
using Common;

namespace LocksmithBusinessLogic
{
    public static partial class Store
    {
        /// <summary>
        /// Tokens by "type|usage|value"; used by Authentication.TokenManager.
        /// </summary>
        public static readonly Dictionary<string, StoredToken> Tokens = new Dictionary<string, StoredToken>();

        public class StoredToken
        {
            public string Token { get; set; }
            public TokenType TokenType { get; set; }
            public TokenUsageType TokenUsageType { get; set; }
            public DateTime CreatedTime { get; set; }
            public DateTime ExpiryTime { get; set; }
            public bool Revoked { get; set; }
        }
    }
}
