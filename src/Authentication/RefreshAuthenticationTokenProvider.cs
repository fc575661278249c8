/*
 * Refresh-token counterpart of the access-token provider. On creation it sets the ticket expiry
 * from the refresh lifetime, serializes the ticket into the token, and stores the token with the
 * manager marked as Refresh usage. On receipt the token is deserialized, and the ticket is kept
 * only if the manager reports the refresh token as valid.
 */
using System;
using IXVEVO.Selbelia.Web.Common;
using LocksmithBusinessLogic.Authentication;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;


namespace IXVEVO.Selbelia.Web.Authentication
{
	public class RefreshAuthenticationTokenProvider : AuthenticationTokenProvider
	{
		private ITokenManager _authenticationManager;

		public RefreshAuthenticationTokenProvider(ITokenManager authenticationManager)
		{
			_authenticationManager = authenticationManager;
			Init();
		}

		private void Init()
		{
			// Assigning the hooks is what makes the base Create and Receive, reached through the
			// pass-through overrides, call these methods.
			OnCreate = CreateRefreshToken;
			OnReceive = ReceiveRefreshToken;
		}

		public override void Create(AuthenticationTokenCreateContext context)
		{
			base.Create(context);
		}

		public override void Receive(AuthenticationTokenReceiveContext context)
		{
			base.Receive(context);
		}

		private void CreateRefreshToken(AuthenticationTokenCreateContext context)
		{
			var time = DateTime.Now;
			context.Ticket.Properties.ExpiresUtc = new DateTimeOffset(time.AddMinutes(DataConstants.RefreshTokenExpiryTimeInMins));
			context.SetToken(context.SerializeTicket());
			var tokenDetails = new TokenDetails();
			tokenDetails.Token = context.Token;
			tokenDetails.TokenType = global::Common.TokenType.OnPrem;
			// Receipt builds its lookup with the same Refresh usage type and OnPrem token type
			// that are stored here.
			tokenDetails.TokenUsageType = global::Common.TokenUsageType.Refresh;
			var tokenDetailsVo = tokenDetails.ToSELBELIATokenVO();
			tokenDetailsVo.CreatedTime = time;
			tokenDetailsVo.ExpiryTime = tokenDetailsVo.CreatedTime.AddMinutes(DataConstants.RefreshTokenExpiryTimeInMins);
			_authenticationManager.StoreToken(tokenDetailsVo);
		}

		private void ReceiveRefreshToken(AuthenticationTokenReceiveContext context)
		{
			context.DeserializeTicket(context.Token);

			if (context.Ticket != null)
			{
				TokenDetails tokendetails = new TokenDetails();
				tokendetails.Token = context.Token;
				tokendetails.TokenType = global::Common.TokenType.OnPrem;
				tokendetails.TokenUsageType = global::Common.TokenUsageType.Refresh;
				var selbeliaTokenVO = tokendetails.ToSELBELIATokenVO();
				bool IsValid = _authenticationManager.IsTokenValid(selbeliaTokenVO);
				if (!IsValid)
				{
					// Swaps the ticket for the result of deserializing a string that is not a
					// serialized ticket.
					context.DeserializeTicket("Bad Token");
				}
			}
		}
	}
}
