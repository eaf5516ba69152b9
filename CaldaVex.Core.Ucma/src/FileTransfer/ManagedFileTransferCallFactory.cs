/*
 * Builds managed wrappers around file transfer calls, handing each the parser and serializer this
 * factory was given along with a new operation buffer.
 */
namespace CaldaVex.Core.Ucma.FileTransfer
{
  using CaldaVex.Core.Common.Concurrency.Tap;
  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.Ucma.Conversations.Private;
  using CaldaVex.Core.Ucma.FileTransfer.Xml;
  using CaldaVex.Core.Ucma.Wrappers.Collaboration;

  internal sealed class ManagedFileTransferCallFactory : IManagedFileTransferCallFactory
  {
    /// <summary>
    /// Shared by every call this factory creates.
    /// </summary>
    private readonly IFileTransferMessageParser fileTransferMessageParser;
    private readonly IFileTransferMessageSerializer fileTransferMessageSerializer;

    public ManagedFileTransferCallFactory(IFileTransferMessageParser fileTransferMessageParser, IFileTransferMessageSerializer fileTransferMessageSerializer)
    {
      AssertionHelper.NotNull(fileTransferMessageParser, "fileTransferMessageParser");
      AssertionHelper.NotNull(fileTransferMessageSerializer, "fileTransferMessageSerializer");

      this.fileTransferMessageParser = fileTransferMessageParser;
      this.fileTransferMessageSerializer = fileTransferMessageSerializer;
    }

    public IManagedFileTransferCall Create(IWrappedFileTransferCall fileTransferCall, string remoteUserId)
    {
      AssertionHelper.NotNull(fileTransferCall, "fileTransferCall");
      // The remote user id must be non-empty; the call wrapper is checked only for null.
      AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");

      // Each call gets its own MaxLimitAsyncOperationBuffer instance, while the parser and
      // serializer are shared among all calls from this factory.
      return new ManagedFileTransferCall(fileTransferCall, remoteUserId, this.fileTransferMessageParser, this.fileTransferMessageSerializer, new MaxLimitAsyncOperationBuffer());
    }
  }
}
