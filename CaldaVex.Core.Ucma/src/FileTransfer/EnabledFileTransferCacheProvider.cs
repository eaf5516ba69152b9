/*
 * Creates per-conversation file caches for one endpoint when file transfer is on. Every cache it
 * creates shares this provider's endpoint id, repository and scope-based access manager, and each
 * gets a fresh conversation id, so each cache works in its own conversation folder below the
 * endpoint's folder. Disposing the provider drains and then disposes the shared access manager
 * before deleting the endpoint's folder, which holds the files of every cache it created.
 */
namespace CaldaVex.Core.Ucma.FileTransfer
{
  using System;
  using CaldaVex.Core.Common.Logging;
  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.Common.Utilities;
  using CaldaVex.Core.Ucma.Conversations.Private;

  internal sealed class EnabledFileTransferCacheProvider : IFileTransferCacheProvider
  {
    private readonly string endpointId;
    private readonly IUniqueIdProvider uniqueIdProvider;
    private readonly IFileTransferRepository fileTransferRepository;
    private readonly IScopeBasedAccessManager scopeBasedAccessManager;

    public EnabledFileTransferCacheProvider(string endpointId, IUniqueIdProvider uniqueIdProvider, IFileTransferRepository fileTransferRepository, IScopeBasedAccessManager scopeBasedAccessManager)
    {
      AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");
      AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
      AssertionHelper.NotNull(fileTransferRepository, "fileTransferRepository");
      AssertionHelper.NotNull(scopeBasedAccessManager, "scopeBasedAccessManager");

      this.endpointId = endpointId;
      this.uniqueIdProvider = uniqueIdProvider;
      this.fileTransferRepository = fileTransferRepository;
      this.scopeBasedAccessManager = scopeBasedAccessManager;
    }

    public bool IsFileTransferSupported
    {
      get { return true; }
    }

    /// <summary>
    /// Waits for open access scopes to drain before the endpoint folder is deleted, so running
    /// reads and writes are not cut off. A failed drain is logged and cleanup still goes ahead;
    /// a failed cleanup is logged too.
    /// </summary>
    public async void Dispose()
    {
      try
      {
        await this.scopeBasedAccessManager.DrainAsync();
      }
      catch (Exception exception)
      {
        Logger.Error("Cannot await draining of file system access manager during file transfer cache provider disposal as an error occured.", exception);
      }

      try
      {
        // Both steps share one try block, so if disposing the manager throws, the endpoint files
        // are not removed and only the error is logged.
        this.scopeBasedAccessManager.Dispose();
        this.fileTransferRepository.RemoveEndpointFiles(this.endpointId);
      }
      catch (Exception exception)
      {
        Logger.Error("Cannot remove the files of endpoint '{0}' during file transfer cache provider disposal as an error occured.", exception, this.endpointId);
      }
    }

    /// <summary>
    /// Left empty because support is always present here, so callers may invoke it unconditionally.
    /// </summary>
    public void AssertFileTransferSupported()
    {
    }

    public IFileTransferCache CreateFileTransferCache()
    {
      // A new id on each call keeps the conversation folders of different caches apart as long as
      // the id provider does not repeat an id.
      var conversationId = this.uniqueIdProvider.GetNewUniqueId();
      return new FileTransferCache(this.endpointId, conversationId, this.fileTransferRepository, this.uniqueIdProvider, this.scopeBasedAccessManager);
    }
  }
}
