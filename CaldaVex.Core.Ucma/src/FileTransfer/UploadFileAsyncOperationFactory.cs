/*
 * Builds upload operations after checking their arguments, passing its single id provider to each
 * so every operation draws its file ids from the same source.
 */
namespace CaldaVex.Core.Ucma.FileTransfer
{
  using CaldaVex.Core.Common.Concurrency.Tap;
  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.Common.Utilities;
  using CaldaVex.Core.Ucma.Conversations.Private;
  using CaldaVex.Core.Ucma.Wrappers.Collaboration;

  internal sealed class UploadFileAsyncOperationFactory : IUploadFileAsyncOperationFactory
  {
    private readonly IUniqueIdProvider guidProvider;

    public UploadFileAsyncOperationFactory(IUniqueIdProvider guidProvider)
    {
      AssertionHelper.NotNull(guidProvider, "guidProvider");

      this.guidProvider = guidProvider;
    }

    /// <summary>
    /// The file stream is handed to the new operation, which disposes it in OnComplete; the file
    /// name must be non-empty and the size is passed through as given.
    /// </summary>
    public IAsyncOperation<object> Create(IWrappedLocalEndpoint localEndpoint, IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider, ScopedStream fileStream, string fileName, long fileSize)
    {
      AssertionHelper.NotNull(localEndpoint, "localEndpoint");
      AssertionHelper.NotNull(privateConversationAggregateStateProvider, "privateConversationAggregateStateProvider");
      AssertionHelper.NotNull(fileStream, "fileStream");
      AssertionHelper.NotNullOrEmpty(fileName, "fileName");

      return new UploadFileAsyncOperation(localEndpoint, this.guidProvider, privateConversationAggregateStateProvider, fileStream, fileName, fileSize);
    }
  }
}
