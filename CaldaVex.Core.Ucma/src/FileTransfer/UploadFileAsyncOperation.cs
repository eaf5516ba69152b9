/*
 * Sends one file to the remote side of a private conversation as an asynchronous operation that
 * ends with the transfer call. DoProcess creates a new file transfer call through the state
 * provider, subscribes to its events and establishes it with the file's name, size and a new file
 * id. When the transfer state reaches Sending, DoUpload streams the file; when the call reaches
 * Terminated, the operation completes with a null result. A failure to establish or to upload
 * completes it with that exception, and OnComplete detaches the handlers and disposes the file
 * stream.
 */
namespace CaldaVex.Core.Ucma.FileTransfer
{
  using System;
  using CaldaVex.Core.Common.Concurrency;
  using CaldaVex.Core.Common.Concurrency.Tap;
  using CaldaVex.Core.Common.Logging;
  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.Common.Utilities;
  using CaldaVex.Core.Ucma.Conversations.Private;
  using CaldaVex.Core.Ucma.Wrappers.Collaboration;

  internal sealed class UploadFileAsyncOperation : AbstractAsyncOperation<object>
  {
    private readonly IWrappedLocalEndpoint localEndpoint;
    private readonly IPrivateConversationAggregateStateProvider stateProvider;
    private readonly ScopedStream fileStream;
    private readonly string fileName;
    private readonly long fileSize;
    private readonly IUniqueIdProvider fileIdProvider;

    /// <summary>
    /// Null until DoProcess runs; OnComplete, DoUpload and the handlers dereference it.
    /// </summary>
    private IManagedFileTransferCall fileTransferCall;

    public UploadFileAsyncOperation(
      IWrappedLocalEndpoint localEndpoint,
      IUniqueIdProvider fileIdProvider,
      IPrivateConversationAggregateStateProvider stateProvider,
      ScopedStream fileStream,
      string fileName,
      long fileSize)
    {
      AssertionHelper.NotNull(localEndpoint, "localEndpoint");
      AssertionHelper.NotNull(fileIdProvider, "fileIdProvider");
      AssertionHelper.NotNull(stateProvider, "stateProvider");
      AssertionHelper.NotNull(fileStream, "fileStream");
      AssertionHelper.NotNullOrEmpty(fileName, "fileName");

      this.localEndpoint = localEndpoint;
      this.fileIdProvider = fileIdProvider;
      this.stateProvider = stateProvider;
      this.fileStream = fileStream;
      this.fileName = fileName;
      this.fileSize = fileSize;
    }

    protected override async void DoProcess()
    {
      this.fileTransferCall = this.stateProvider.CreateNewFileTransferCall(this.localEndpoint);
      // Handlers are attached before EstablishAsync so a state change raised while establishing is
      // not missed.
      this.fileTransferCall.StateChanged += this.OnCallStateChanged;
      this.fileTransferCall.FileTransferStateChanged += this.OnFileTransferStateChanged;

      var fileId = this.fileIdProvider.GetNewUniqueId();
      try
      {
        // Only establishes the call; the bytes are sent later by DoUpload once the transfer state
        // turns Sending.
        await this.fileTransferCall.EstablishAsync(this.fileName, this.fileSize, fileId);
      }
      catch (Exception exception)
      {
        Logger.Error("Failed to upload file with name '{0}' for private conversation with ID '{1}'. See the exception for details.", exception, this.fileName, this.fileTransferCall.Conversation.Id);
        base.CompleteWithException(exception);
      }
    }

    protected override void OnComplete()
    {
      // Detaching stops later state changes from starting an upload or completing the operation
      // again.
      this.fileTransferCall.StateChanged -= this.OnCallStateChanged;
      this.fileTransferCall.FileTransferStateChanged -= this.OnFileTransferStateChanged;
      this.fileStream.Dispose();

      base.OnComplete();
    }

    private async void DoUpload()
    {
      Logger.Verbose("Starting to upload file with name '{0}' and size in bytes '{1}' for private conversation with ID '{2}'.", this.fileName, this.fileSize, this.fileTransferCall.Conversation.Id);

      try
      {
        await this.fileTransferCall.StartFileUploadAsync(this.fileStream);
      }
      catch (Exception exception)
      {
        Logger.Error("Failed to upload file with name '{0}' for private conversation with ID '{1}'. See the exception for details.", exception, this.fileName, this.fileTransferCall.Conversation.Id);
        base.CompleteWithException(exception);
      }
      finally
      {
        this.fileStream.Dispose();
      }
    }

    private void OnFileTransferStateChanged(object sender, StateChangedEventArgs<FileTransferCallState> stateChangedEventArgs)
    {
      // Other transfer states are ignored; the outcome is decided by the call state and by
      // exceptions.
      if (stateChangedEventArgs.NewState == FileTransferCallState.Sending)
      {
        this.DoUpload();
      }
    }

    private void OnCallStateChanged(object sender, WrappedCallStateChangedEventArgs callStateChangedEventArgs)
    {
      // A Terminated call completes the operation with a null result; this handler does not look
      // at why the call ended.
      if (callStateChangedEventArgs.State == WrappedCallState.Terminated)
      {
        base.CompleteWithResult(null);
      }
    }
  }
}
