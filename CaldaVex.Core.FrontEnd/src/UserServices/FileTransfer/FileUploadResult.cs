namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using System;
	using System.Linq;
	using CaldaVex.Core.Collaboration.Connectors;
	using CaldaVex.Core.Collaboration.Model;
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Represents the result of a completed file upload.
	/// </summary>
	public sealed class FileUploadResult
	{
		/// <summary>
		/// Holds the response and reads every metadata value from it on each access. Nothing is
		/// cached.
		/// </summary>
		private readonly FileTransferResponse fileTransferResponse;


		/// <summary>
		/// Initializes a new instance of the <see cref="FileUploadResult" /> class.
		/// </summary>
		/// <param name="fileTransferResponse">The file transfer response.</param>
		/// <param name="fileId">The file identifier.</param>
		public FileUploadResult(FileTransferResponse fileTransferResponse, String fileId)
		{
			AssertionHelper.NotNull(fileTransferResponse, "fileTransferResponse");

			this.fileTransferResponse = fileTransferResponse;
			// The file ID is not validated and may be null.
			this.FileId = fileId;
		}


		/// <summary>
		/// Gets the file identifier.
		/// </summary>
		/// <value>
		/// The file identifier.
		/// </value>
		public String FileId { get; }

		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <value>
		/// The name of the file.
		/// </value>
		/// <returns>The file name.</returns>
		public String FileName => this.fileTransferResponse.Metadata
			.OfType<FileNameMetadata>()
			.FirstOrDefault()?.Name;

		/// <summary>
		/// Gets the size of the file.
		/// </summary>
		/// <value>
		/// The size of the file.
		/// </value>
		/// <returns>The file size.</returns>
		public Int64? FileSizeBytes => this.fileTransferResponse.Metadata
			.OfType<FileSizeMetadata>()
			.FirstOrDefault()?.FileSizeBytes;

		/// <summary>
		/// Gets the size of the file as a description.
		/// </summary>
		/// <value>
		/// The size of the file as a description.
		/// </value>
		/// <returns>The file size description.</returns>
		public String FileSizeDescription => this.fileTransferResponse.Metadata
			.OfType<FileSizeMetadata>()
			.FirstOrDefault()?.FileSizeDescription;


		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override String ToString() => string.Concat(
			"[File Upload Result: File Name='", this.FileName ?? "<none>",
			"', File Upload Token='", this.FileId,
			"', File Size='", this.FileSizeBytes?.ToString() ?? "<none>",
			"', File Size Description='", this.FileSizeDescription ?? "<none>",
			"']"
		);
	}
}
