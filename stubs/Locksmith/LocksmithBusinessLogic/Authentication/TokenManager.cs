// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.Authentication), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using Common;

namespace LocksmithBusinessLogic.Authentication
{
    /// <summary>
    /// Issued access and refresh tokens, kept in the store by value, type and usage.
    /// </summary>
    public class TokenManager : ITokenManager
    {
        public void StoreToken(TokenDetailsVO token)
        {
            if (token == null || string.IsNullOrEmpty(token.Token))
            {
                throw new ArgumentNullException("token");
            }

            lock (Store.Sync)
            {
                RemoveExpired();
                Store.Tokens[Key(token)] = new Store.StoredToken
                {
                    Token = token.Token,
                    TokenType = token.TokenType,
                    TokenUsageType = token.TokenUsageType,
                    CreatedTime = token.CreatedTime,
                    ExpiryTime = token.ExpiryTime
                };
            }
        }

        public bool IsTokenValid(TokenDetailsVO token)
        {
            if (token == null || string.IsNullOrEmpty(token.Token))
            {
                return false;
            }

            lock (Store.Sync)
            {
                Store.StoredToken stored;
                return Store.Tokens.TryGetValue(Key(token), out stored)
                    && !stored.Revoked
                    && stored.ExpiryTime > DateTime.Now;
            }
        }

        public void RevokeToken(TokenDetailsVO token)
        {
            if (token == null || string.IsNullOrEmpty(token.Token))
            {
                return;
            }

            lock (Store.Sync)
            {
                Store.StoredToken stored;
                if (Store.Tokens.TryGetValue(Key(token), out stored))
                {
                    stored.Revoked = true;
                }
            }
        }

        private static string Key(TokenDetailsVO token)
        {
            return token.TokenType + "|" + token.TokenUsageType + "|" + token.Token;
        }

        // Caller holds Store.Sync. Expired tokens can never become valid again.
        private static void RemoveExpired()
        {
            var now = DateTime.Now;
            foreach (var key in Store.Tokens.Where(t => t.Value.ExpiryTime <= now).Select(t => t.Key).ToList())
            {
                Store.Tokens.Remove(key);
            }
        }
    }
}
