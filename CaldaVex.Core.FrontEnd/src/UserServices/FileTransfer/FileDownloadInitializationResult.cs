namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using System;
	using System.IO;
	using System.Linq;
	using CaldaVex.Core.Collaboration.Connectors;
	using CaldaVex.Core.Collaboration.Model;
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Represents the result of a file download initialization.
	/// </summary>
	public sealed class FileDownloadInitializationResult
	{
		private readonly FileTransferResponse fileTransferResponse;


		/// <summary>
		/// Initializes a new instance of the <see cref="FileDownloadInitializationResult" /> class.
		/// </summary>
		/// <param name="fileTransferResponse">The file transfer response.</param>
		/// <exception cref="ArgumentException">If the file transfer response contains no content.</exception>
		public FileDownloadInitializationResult(FileTransferResponse fileTransferResponse)
		{
			AssertionHelper.NotNull(fileTransferResponse, "fileTransferResponse");
			// Content metadata is required at construction, which is why FileContent can use
			// First() without a null check.
			if (fileTransferResponse.Metadata.OfType<FileContentMetadata>().FirstOrDefault() == null)
			{
				throw new ArgumentException("The given file transfer response does not contain a file content metadata.", "fileTransferResponse");
			}

			this.fileTransferResponse = fileTransferResponse;
		}


		/// <summary>
		/// Gets the length of the file content in bytes.
		/// </summary>
		/// <value>
		/// The length of the file content in bytes.
		/// </value>
		public Int64? FileContentLengthBytes => this.fileTransferResponse.Metadata
			.OfType<FileSizeMetadata>()
			.FirstOrDefault()?.FileSizeBytes;

		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <value>
		/// The name of the file.
		/// </value>
		public String FileName => this.fileTransferResponse.Metadata
			.OfType<FileNameMetadata>()
			.FirstOrDefault()?.Name;

		/// <summary>
		/// Gets the file content.
		/// </summary>
		/// <value>
		/// The file content.
		/// </value>
		public Stream FileContent => this.fileTransferResponse.Metadata
			.OfType<FileContentMetadata>()
			.First().FileContent;


		/// <summary>
		/// Notifies the file download initialization service that the caller has finished downloading the file.
		/// </summary>
		public void NotifyOfCompletion()
		{
			// Tells the provider that the download is finished. Callers should call this once they
			// have consumed FileContent.
			this.fileTransferResponse.CompletionHandle.SetAsCompleted();
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override String ToString()
		{
			// The stream is formatted through its ToString, so its contents are never read here.
			return String.Format(
				"[File Download Result: File Name='{0}', File Content Length Bytes='{1}', File Content='{2}']",
				this.FileName ?? "<none>",
				this.FileContentLengthBytes?.ToString() ?? "<none>",
				this.FileContent);
		}
	}
}
