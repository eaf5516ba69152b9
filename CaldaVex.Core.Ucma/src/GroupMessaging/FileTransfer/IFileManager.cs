using System;
using System.IO;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
	/// <summary>
	/// Interface implemented by objects that perform asynchronous downloads of web files.
	/// </summary>
	internal interface IFileManager : IDisposable
	{
		/// <summary>
		/// Downloads the file with the specified identifier.
		/// </summary>
		/// <param name="fileId">The file identifier.</param>
		/// <param name="chatId">The requested chat's unique identifier.</param>
		/// <returns>File web client response.</returns>
		Task<FileTransferResponse> DownloadFileAsync(IFileId fileId, string chatId);

		/// <summary>
		/// Uploads the file.
		/// </summary>
		/// <param name="fileName">The File name.</param>
		/// <param name="chatId">The requested chat's unique identifier.</param>
		/// <param name="content">The Content.</param>
		/// <returns>The file transfer response</returns>
		Task<FileTransferResponse> UploadFileAsync(string fileName, string chatId, Stream content);
	}
}
