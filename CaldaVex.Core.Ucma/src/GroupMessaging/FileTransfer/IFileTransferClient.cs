using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
	/// <summary>
	/// Interface describing an object responsible for communicating with the
	/// file transfer service via an <see cref="HttpClient"/> object.
	/// </summary>
	internal interface IFileTransferClient
	{
		/// <summary>
		/// Downloads the specified file chunk.
		/// </summary>
		/// <param name="url">The URL of the file transfer service.</param>
		/// <param name="token">The ID Token.</param>
		/// <param name="groupId">The group identifier to which this file belongs.</param>
		/// <param name="repositoryFileName">Name of the repository file.</param>
		/// <param name="offset">The offset in which to download the file.</param>
		/// <param name="count">The count indicating the amount of bytes to download.</param>
		/// <param name="cancellationToken">The cancellation token used for cancellation.</param>
		/// <returns>A stream containing the downloaded chunk.</returns>
		Task<Stream> DownloadChunkAsync(string url, string token, string groupId, string repositoryFileName, long offset, int count, CancellationToken cancellationToken);

		/// <summary>
		/// Uploads the specified file chunk.
		/// </summary>
		/// <param name="url">The URL of the service where the file needs to be uploaded.</param>
		/// <param name="chunkContent">Content of the chunk.</param>
		/// <param name="token">The ID Token.</param>
		/// <param name="groupId">The group identifier to which this file belongs.</param>
		/// <param name="repositoryFileName">Name of the repository file.</param>
		/// <param name="chunkSize">The chunk size.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="fileLength">Length of the file.</param>
		/// <param name="maxFileSize">The max file size.</param>
		/// <param name="cancellationToken">The cancellation token used for cancellation.</param>
		/// <returns>The file transfer response.</returns>
		Task<long> AppendChunkAsync(
			string url,
			string token,
			string groupId,
			string repositoryFileName,
			Stream chunkContent,
			long chunkSize,
			long offset,
			long fileLength,
			long maxFileSize,
			CancellationToken cancellationToken);
	}
}
