namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using System;
	using System.Linq;
	using System.Security.Claims;

	using CaldaVex.Core.Common.Identity;
	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Common.Utilities;

	/// <summary>
	///     Creates and reads the signed tokens that carry the chat and file IDs of a file download.
	/// </summary>
	public sealed class FileDownloadTokenHandler : IFileDownloadTokenHandler
	{
		private const string ChatIdClaimType = ClaimTypes.ChatId;

		private const string FileIdClaimType = ClaimTypes.FileId;

		private readonly ITokenProvider tokenProvider;

		private readonly ITokenHandler tokenHandler;

		public FileDownloadTokenHandler(ITokenProvider tokenProvider, ITokenHandler tokenHandler)
		{
			AssertionHelper.NotNull(tokenProvider, "tokenProvider");
			AssertionHelper.NotNull(tokenHandler, "tokenHandler");

			this.tokenProvider = tokenProvider;
			this.tokenHandler = tokenHandler;
		}

		public string CreateFileDownloadToken(string chatId, string fileId)
		{
			AssertionHelper.NotNullOrEmpty(chatId, "chatId");
			AssertionHelper.NotNullOrEmpty(fileId, "fileId");

			return this.tokenProvider.CreateToken(EnumerableUtilities.CreateEnumerable(new Claim(ChatIdClaimType, chatId), new Claim(FileIdClaimType, fileId)));
		}

		public FileDownloadParameters GetFileDownloadParameters(string fileDownloadToken)
		{
			AssertionHelper.NotNullOrEmpty(fileDownloadToken, "fileDownloadToken");

			try
			{
				var claims = this.tokenHandler.ValidateToken(fileDownloadToken).ClaimsIdentity.Claims.ToList();
				var chatId = claims.FirstOrDefault(claim => claim.Type.Equals(ChatIdClaimType, StringComparison.OrdinalIgnoreCase))?.Value;
				var fileId = claims.FirstOrDefault(claim => claim.Type.Equals(FileIdClaimType, StringComparison.OrdinalIgnoreCase))?.Value;
				if (string.IsNullOrEmpty(chatId) || string.IsNullOrEmpty(fileId))
				{
					throw new ArgumentException(
						"Cannot get the file download parameters from the given file download token as the token does not contain the required claims.",
						"fileDownloadToken");
				}

				return new FileDownloadParameters(chatId, fileId);
			}
			catch (TokenValidationException tokenValidationException)
			{
				throw new ArgumentException(
					"Cannot get the file download parameters from the given file download token as the token is not valid. See the inner exception for details.",
					"fileDownloadToken",
					tokenValidationException);
			}
		}

		public override string ToString()
		{
			return "[File Download Token Handler]";
		}
	}
}
