/*
 * Stands in as the file transfer cache when private file transfer is off: Get and SetAsync throw
 * NotSupportedException on every call, Dispose does nothing, and ToString gives a fixed label for
 * logs.
 */
namespace CaldaVex.Core.Ucma.FileTransfer
{
  using System;
  using System.IO;
  using System.Threading.Tasks;
  using CaldaVex.Core.Common.Utilities;
  using CaldaVex.Core.Ucma.Conversations.Private;

  internal sealed class DisabledFileTransferCache : IFileTransferCache
  {
    public void Dispose()
    {
    }

    public ScopedStream Get(string fileId)
    {
      throw new NotSupportedException("Private file transfer is disabled.");
    }

    public Task<FileTransferCacheResult> SetAsync(Stream fileStream)
    {
      throw new NotSupportedException("Private file transfer is disabled.");
    }

    public override string ToString()
    {
      return "[Disabled File Transfer Cache]";
    }
  }
}
