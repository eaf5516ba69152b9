/*
 * Provider used when file transfer is unsupported, shared through the Instance singleton. It
 * reports no support and AssertFileTransferSupported always throws, yet CreateFileTransferCache
 * still returns a new disabled cache whose Get and SetAsync throw.
 */
namespace CaldaVex.Core.Ucma.FileTransfer
{
  using System;
  using CaldaVex.Core.Ucma.Conversations.Private;

  internal sealed class DisabledFileTransferCacheProvider : IFileTransferCacheProvider
  {
    public static readonly DisabledFileTransferCacheProvider Instance = new DisabledFileTransferCacheProvider();

    public bool IsFileTransferSupported
    {
      get { return false; }
    }

    public void AssertFileTransferSupported()
    {
      throw new NotSupportedException("File transfer is not supported.");
    }

    public IFileTransferCache CreateFileTransferCache()
    {
      return new DisabledFileTransferCache();
    }

    public void Dispose()
    {
    }
  }
}
