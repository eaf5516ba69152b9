/*
 * Stores and serves the files of one conversation of one endpoint through the repository. Each
 * access is guarded by a scope from the access manager it shares with its provider. SetAsync
 * writes a stream under a newly generated file id and returns that id with the stored size; Get
 * opens a stored id for reading. Scope-creation and repository failures surface as
 * FileTransferCacheException. Dispose cancels writes in progress and deletes the conversation's
 * folder, after which Get and SetAsync refuse to run.
 */
namespace CaldaVex.Core.Ucma.FileTransfer
{
  using System;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;
  using CaldaVex.Core.Common.Concurrency;
  using CaldaVex.Core.Common.Logging;
  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.Common.Utilities;
  using CaldaVex.Core.Ucma.Conversations.Private;

  internal sealed class FileTransferCache : IFileTransferCache
  {
    private readonly string conversationId;
    private readonly string endpointId;
    private readonly IFileTransferRepository fileTransferRepository;
    private readonly IUniqueIdProvider uniqueIdProvider;
    private readonly IScopeBasedAccessManager scopeBasedAccessManager;
    /// <summary>
    /// Checked by Get and SetAsync and set by Dispose.
    /// </summary>
    private readonly DisposalFlag disposalFlag = new DisposalFlag("FileTransferCache");
    /// <summary>
    /// One source shared by every SetAsync call on this instance, so Dispose cancels all writes
    /// still in progress.
    /// </summary>
    private readonly CancellationTokenSource setFileStreamCancellationTokenSource;

    public FileTransferCache(string endpointId, string conversationId, IFileTransferRepository fileTransferRepository, IUniqueIdProvider uniqueIdProvider, IScopeBasedAccessManager scopeBasedAccessManager)
    {
      AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");
      AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
      AssertionHelper.NotNull(fileTransferRepository, "fileTransferRepository");
      AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
      AssertionHelper.NotNull(scopeBasedAccessManager, "scopeBasedAccessManager");

      this.conversationId = conversationId;
      this.endpointId = endpointId;
      this.fileTransferRepository = fileTransferRepository;
      this.uniqueIdProvider = uniqueIdProvider;
      this.scopeBasedAccessManager = scopeBasedAccessManager;
      this.setFileStreamCancellationTokenSource = new CancellationTokenSource();
    }

    public void Dispose()
    {
      // When TrySet reports false the method returns at once, so cancellation and deletion run
      // only on the call that sets the flag.
      if (!this.disposalFlag.TrySet())
      {
        return;
      }

      // Cancelling first signals running writes to stop; the folder removal below does not wait
      // for them to finish.
      this.setFileStreamCancellationTokenSource.Cancel();
      this.setFileStreamCancellationTokenSource.Dispose();

      // The repository logs and swallows file system errors during this removal, so Dispose does
      // not throw for them.
      this.fileTransferRepository.RemoveConversationFiles(this.endpointId, this.conversationId);
    }

    public ScopedStream Get(string fileId)
    {
      AssertionHelper.NotNullOrEmpty(fileId, "fileId");
      this.disposalFlag.AssertNotDisposed("Cannot fetch file from the cache as this instance has been disposed.");

      IDisposable scope;
      try
      {
        // The scope is taken before the file is opened, so a drain of the shared manager waits for
        // this read.
        scope = this.scopeBasedAccessManager.CreateScope("getting the file stream");
      }
      catch (ObjectDisposedException exception)
      {
        throw new FileTransferCacheException("Failed to retrieve cached file with ID '" + fileId + "' for conversation ID '" + this.conversationId + "' and endpoint ID '" + this.endpointId + "'. See the inner exception for details.", exception);
      }
      catch (InvalidOperationException exception)
      {
        throw new FileTransferCacheException("Failed to retrieve cached file with ID '" + fileId + "' for conversation ID '" + this.conversationId + "' and endpoint ID '" + this.endpointId + "'. See the inner exception for details.", exception);
      }

      try
      {
        var fileStream = this.fileTransferRepository.GetFileStream(this.endpointId, this.conversationId, fileId);
        // On success the scope goes with the stream into ScopedStream and is not disposed here.
        return new ScopedStream(fileStream, scope);
      }
      catch (FileTransferRepositoryException exception)
      {
        // The stream was never opened, so the scope is released here before the error is wrapped.
        scope.Dispose();
        throw new FileTransferCacheException("Failed to retrieve cached file with ID '" + fileId + "' for conversation ID '" + this.conversationId + "' and endpoint ID '" + this.endpointId + "'. See the inner exception for details.", exception);
      }
    }

    public async Task<FileTransferCacheResult> SetAsync(Stream fileStream)
    {
      AssertionHelper.NotNull(fileStream, "fileStream");
      this.disposalFlag.AssertNotDisposed("Cannot set file in the cache as this instance has been disposed.");

      // This id is the only name of the stored file; it is logged and returned in the result for
      // later Get calls.
      var fileId = this.uniqueIdProvider.GetNewUniqueId();

      IDisposable scope;
      try
      {
        scope = this.scopeBasedAccessManager.CreateScope("setting the file stream");
      }
      catch (ObjectDisposedException exception)
      {
        throw new FileTransferCacheException("Failed to cache file in conversation with ID '" + this.conversationId + "' and endpoint ID '" + this.endpointId + "'. See the inner exception for details.", exception);
      }
      catch (InvalidOperationException exception)
      {
        throw new FileTransferCacheException("Failed to cache file in conversation with ID '" + this.conversationId + "' and endpoint ID '" + this.endpointId + "'. See the inner exception for details.", exception);
      }

      // The scope is held for the whole write and released when it ends or fails, so a drain on
      // the shared manager waits for it.
      using (scope)
      {
        try
        {
          Logger.Verbose("Beginning setting file in conversation '{0}' for endpoint ID '{1}' with generated file ID '{2}'.", this.conversationId, this.endpointId, fileId);

          // A cancellation from Dispose arrives as OperationCanceledException, which neither this
          // method nor the repository catches, so it reaches the caller unwrapped.
          var sizeOfFile = await this.fileTransferRepository.SetFileStreamAsync(this.endpointId, this.conversationId, fileId, fileStream, this.setFileStreamCancellationTokenSource.Token);

          Logger.Info("Cached file of size '{0}' bytes in conversation '{1}' for endpoint '{2}' against file ID '{3}'.", sizeOfFile, this.conversationId, this.endpointId, fileId);

          return new FileTransferCacheResult(fileId, sizeOfFile);
        }
        catch (FileTransferRepositoryException exception)
        {
          throw new FileTransferCacheException("Failed to cache file in conversation with ID '" + this.conversationId + "' and endpoint ID '" + this.endpointId + "'. See the inner exception for details.", exception);
        }
      }
    }

    public override string ToString()
    {
      return "[File Transfer Cache: Endpoint ID='" + this.endpointId + "', Conversation ID='" + this.conversationId + "']";
    }
  }
}
