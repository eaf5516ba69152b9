/*
 * Declares a client for a chat file web service. It downloads chunks by offset and buffer size,
 * appends chunks by offset and total length, and reads file sizes and server limits in kilobytes.
 * It also requests unique file names and cancels transfers. A factory creates one client per
 * service URI.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WebService
{
    public interface IWrappedFileServiceClient : IDisposable
    {
        long MaxReceivedMessageSize { get; }

        bool IsFaulted { get; }
        bool IsExplicitFileTransferCancellationSupported { get; }

        /// <summary>
        /// Offsets and lengths are long so that positions past int.MaxValue bytes can be addressed,
        /// while a single buffer or chunk is sized by an int or array.
        /// </summary>
        Task<byte[]> DownloadChunkAsync(string token, Guid channelId, string reposFileName, long offset, int bufferSize);
        Task<string> AppendChunkAsync(string token, Guid channelId, string uniqueFileName, byte[] fileChunk, long offset, long fileLength);
        Task<long> GetFileSizeAsync(string token, Guid channelId, string repositoryFileName);

        Task<int> GetMaxFileSizeInKbAsync();
        Task<int> GetMaxRequestContentInKbAsync();

        Task<string> RequestUniqueFilenameWithExtensionAsync(string pathName);
        Task CancelTransferAsync(string token);
        void Close();
    }

    public interface IWrappedFileServiceClientFactory
    {
        IWrappedFileServiceClient CreateFileServiceClient(Uri fileServiceUri);
    }
}
