using System.IO;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
	/// <summary>
	/// Interface for a factory that can create file transfer operations.
	/// </summary>
	internal interface IFileTransferAsyncOperationFactory
	{
		/// <summary>
		/// Creates an async operation that attempts to download a
		/// file from a remote server.
		/// </summary>
		/// <param name="fileId">The file identifier.</param>
		/// <param name="chatId">The requested chat's unique identifier.</param>
		/// <param name="groupChatEndpoint">The group chat endpoint.</param>
		/// <returns>
		/// Returns an async operation that returns a <c>FileTransferResponse</c> instance.
		/// </returns>
		IAsyncOperation<FileTransferResponse> CreateDownloadFileAsyncOperation(
			string fileId,
			string chatId,
			IWrappedGroupChatEndpoint groupChatEndpoint);

		/// <summary>
		/// Creates an async operation that attempts to upload the file content.
		/// </summary>
		/// <param name="fileName">The Filename.</param>
		/// <param name="chatId">The requested chat's unique identifier.</param>
		/// <param name="fileContent">The File Content.</param>
		/// <param name="groupChatEndpoint">The group chat endpoint.</param>
		/// <returns>The file transfer response.</returns>
		IAsyncOperation<FileTransferResponse> CreateUploadFileAsyncOperation(string fileName, string chatId, Stream fileContent, IWrappedGroupChatEndpoint groupChatEndpoint);
	}
}
