/*
 * Reports and asserts whether file transfer is supported, creates file transfer caches, and is
 * itself IDisposable.
 */
using System;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal interface IFileTransferCacheProvider : IDisposable
    {
        bool IsFileTransferSupported { get; }
        void AssertFileTransferSupported();
        IFileTransferCache CreateFileTransferCache();
    }
}
