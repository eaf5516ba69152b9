namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Represents the parameters for initiating a new file download.
	/// </summary>
	public sealed class FileDownloadParameters
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FileDownloadParameters" /> class.
		/// </summary>
		/// <param name="chatId">The chat ID.</param>
		/// <param name="fileId">The file ID.</param>
		public FileDownloadParameters(string chatId, string fileId)
		{
			// Both IDs must be non-empty. The instance is immutable after construction.
			AssertionHelper.NotNullOrEmpty(chatId, "chatId");
			AssertionHelper.NotNullOrEmpty(fileId, "fileId");
			
			this.ChatId = chatId;
			this.FileId = fileId;
		}


		/// <summary>
		/// Gets the chat identifier.
		/// </summary>
		/// <value>
		/// The chat identifier.
		/// </value>
		public string ChatId { get; }

		/// <summary>
		/// Gets the file identifier.
		/// </summary>
		/// <value>
		/// The file identifier.
		/// </value>
		public string FileId { get; }


		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return "[File Download Parameters: Chat ID='" + this.ChatId + "', File ID='" + this.FileId + "']";
		}
	}
}
