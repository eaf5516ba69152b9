namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using CaldaVex.Core.Collaboration.Connectors;
	using CaldaVex.Core.Collaboration.Model;
	using CaldaVex.Core.Collaboration.Model.Users;
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Provides file download URL preparation functionality for downloading user photos.
	/// </summary>
	internal sealed class UserPhotoUrlFormatter : IUserPhotoUrlFormatter
	{
		private readonly string fileTransferServiceUrl;

		private readonly string fileDownloadSessionId;

		private readonly IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler;

		private readonly IConnector connector;

		/// <summary>
		/// Initializes a new instance of the <see cref="UserPhotoUrlFormatter" /> class.
		/// </summary>
		/// <param name="fileTransferServiceUrl">The URL of the File Transfer HTTP service that can provide the file contents and other metadata.</param>
		/// <param name="fileDownloadSessionId">The session ID of the File Transfer HTTP service.</param>
		/// <param name="userPhotoDownloadTokenHandler">The user photo download token handler.</param>
		/// <param name="connector">The connector to use when protecting the supplied file ID.</param>
		public UserPhotoUrlFormatter(
			string fileTransferServiceUrl,
			string fileDownloadSessionId,
			IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler,
			IConnector connector)
		{
			AssertionHelper.NotNullOrEmpty(fileTransferServiceUrl, "fileTransferServiceUrl");
			AssertionHelper.NotNullOrEmpty(fileDownloadSessionId, "fileDownloadSessionId");
			AssertionHelper.NotNull(userPhotoDownloadTokenHandler, "userPhotoDownloadTokenHandler");
			AssertionHelper.NotNull(connector, "connector");
			
			this.fileTransferServiceUrl = fileTransferServiceUrl;
			this.fileDownloadSessionId = fileDownloadSessionId;
			this.userPhotoDownloadTokenHandler = userPhotoDownloadTokenHandler;
			this.connector = connector;
		}


		/// <summary>
		/// The photo token and the download session ID are passed as query parameters to the
		/// DownloadUserPhoto endpoint.
		/// </summary>
		private const string UserPhotoUrlTemplate = "{0}/DownloadUserPhoto?token={1}&filedownloadsessionId={2}";

		/// <summary>
		/// Gets the user photo URL.
		/// </summary>
		/// <param name="photoId">The photo ID associated with the user.</param>
		public string GetUserPhotoUrl(IPhotoId photoId)
		{
			// A missing photo yields an empty URL instead of an exception.
			if (photoId == null)
			{
				return string.Empty;
			}

			// We need to append a token containing the photo ID to the URL used to download the photo.
			string userPhotoIdString = connector.SerializePhotoId(photoId);

			// A fresh token is created on each call, so repeated calls for the same photo can give
			// different URLs.
			string token = userPhotoDownloadTokenHandler.CreateFileDownloadToken(userPhotoIdString);

			// The token is inserted into the URL without escaping, so it must already be URL-safe.
			return string.Format(UserPhotoUrlTemplate, this.fileTransferServiceUrl, token, this.fileDownloadSessionId);
		}
	}
}
