namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using System;
	using System.Linq;
	using System.Security.Claims;

	using CaldaVex.Core.Common.Identity;
	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Common.Utilities;

	/// <summary>
	/// Provides user photo download token creation and validation functionality.
	/// </summary>
	public sealed class UserPhotoDownloadTokenHandler : IUserPhotoDownloadTokenHandler
	{
		/// <summary>
		/// Claim type under which the photo ID is stored in the token. Creation and validation must
		/// use the same value.
		/// </summary>
		private const string UserPhotoIdClaimType = ClaimTypes.UserPhotoId;

		private readonly ITokenProvider tokenProvider;

		private readonly ITokenHandler tokenHandler;


		/// <summary>
		/// Initializes a new instance of the <see cref="UserPhotoDownloadTokenHandler" /> class.
		/// </summary>
		/// <param name="tokenProvider">The token provider.</param>
		/// <param name="tokenHandler">The token handler.</param>
		public UserPhotoDownloadTokenHandler(ITokenProvider tokenProvider, ITokenHandler tokenHandler)
		{
			AssertionHelper.NotNull(tokenProvider, "tokenProvider");
			AssertionHelper.NotNull(tokenHandler, "tokenHandler");

			this.tokenProvider = tokenProvider;
			this.tokenHandler = tokenHandler;
		}


		/// <summary>
		/// Creates the file download token.
		/// </summary>
		/// <param name="photoId">The photo identifier.</param>
		public string CreateFileDownloadToken(string photoId)
		{
			AssertionHelper.NotNullOrEmpty(photoId, "photoId");
			
			// The token carries exactly one claim, which holds the photo ID.
			var claims = EnumerableUtilities.CreateEnumerable(
				new Claim(UserPhotoIdClaimType, photoId));

			return this.tokenProvider.CreateToken(claims);
		}


		/// <summary>
		/// Gets the user photo identifier from the given token.
		/// </summary>
		/// <param name="userPhotoDownloadToken">The user photo download token.</param>
		public string GetUserPhotoId(string userPhotoDownloadToken)
		{
			AssertionHelper.NotNullOrEmpty(userPhotoDownloadToken, "userPhotoDownloadToken");

			// Validation failures are turned into ArgumentException so callers handle one
			// exception type for any bad token.
			try
			{
				var userPhotoIdClaim = this.tokenHandler
					.ValidateToken(userPhotoDownloadToken).ClaimsIdentity.Claims
					.FirstOrDefault(claim => claim.Type.Equals(UserPhotoIdClaimType, StringComparison.OrdinalIgnoreCase));
				if (userPhotoIdClaim == null)
				{
					throw new ArgumentException(
						"Cannot get the user photo ID from the given user photo download token as the token does not contain the required claims.",
						"userPhotoDownloadToken");
				}

				var userPhotoId = userPhotoIdClaim.Value;
				// A claim that is present but empty counts as invalid, just like a missing claim.
				if (string.IsNullOrEmpty(userPhotoId))
				{
					throw new ArgumentException(
						"Cannot get the user photo ID from the given user photo download token as one or more required claims are empty.",
						"userPhotoDownloadToken");
				}

				return userPhotoId;
			}
			catch (TokenValidationException tokenValidationException)
			{
				throw new ArgumentException(
					"Cannot get the user photo ID from the given user photo download token as the token is not valid. See the inner exception for details.",
					"userPhotoDownloadToken",
					tokenValidationException);
			}
		}
	}
}
