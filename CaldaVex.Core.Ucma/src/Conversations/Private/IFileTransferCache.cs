/*
 * Stores a file stream asynchronously, returning a FileTransferCacheResult, and retrieves a
 * ScopedStream by file id. It is IDisposable.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal interface IFileTransferCache : IDisposable
    {
        ScopedStream Get(string fileId);
        Task<FileTransferCacheResult> SetAsync(Stream fileStream);
    }
}
