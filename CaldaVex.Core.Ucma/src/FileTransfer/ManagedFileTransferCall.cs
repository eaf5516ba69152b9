/*
 * Drives one side of a file transfer over a wrapped call, either as sender or as receiver, by
 * exchanging file transfer XML messages and tracking progress in a per-instance state machine
 * built from a shared transition table. Public methods check the role and state, move the state
 * machine and send messages. Incoming Info messages are parsed and routed by message kind and role
 * to handlers that move the state machine in response. Status, cancellation and Pending reports
 * are enqueued on an operation buffer. Transfer state changes are re-raised as
 * FileTransferStateChanged, and the wrapped call's own state changes as StateChanged.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Conversations.Private;
using CaldaVex.Core.Ucma.FileTransfer.Xml;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using FileInfo = CaldaVex.Core.Ucma.FileTransfer.Xml.FileInfo;

#endregion

namespace CaldaVex.Core.Ucma.FileTransfer
{
    /// <summary>
    /// An instance starts as the sender (IsSender true). It becomes the receiver only when the
    /// wrapped call carries an invitation part of the file transfer media type. The role then
    /// decides how each incoming message, status report and cancellation is handled.
    /// </summary>
    internal sealed class ManagedFileTransferCall :
        IManagedFileTransferCall
    {
        #region Constants

        /// <summary>
        /// Content type of every message this class sends. It is also the filter for incoming Info
        /// messages and for invitation parts, and incoming values are compared with it ignoring
        /// case.
        /// </summary>
        private const string FileTransferMediaType = "application/ms-filetransfer+xml";

        /// <summary>
        /// Reason sent in failure responses when a transfer is cancelled. On the receiver, a
        /// failure response carrying it (in any letter case) ends the call as CancelledLocally or
        /// CancelledRemotely instead of Failure.
        /// </summary>
        private const string ReasonRequestCancelled = "requestCancelled";

        /// <summary>
        /// Reason the receiver sends when it cancels while Established. On the sender, a failure
        /// response carrying it ends the call as CancelledRemotely rather than Failure.
        /// </summary>
        private const string ReasonRequestDeclined = "requestDeclined";

        #endregion

        #region Static Fields and Constants

        /// <summary>
        /// One transition table shared by all instances. Each instance gets its own state machine
        /// from it, starting at Idle.
        /// </summary>
        private static readonly StateMachineFactory<FileTransferCallState>
            StateMachineFactory =
                new StateMachineFactory<FileTransferCallState>(FileTransferCallState.Idle);

        #endregion

        #region Fields

        /// <summary>
        /// OnStateChanged is attached to this in the constructor, so each successful transition is
        /// logged and raised as FileTransferStateChanged.
        /// </summary>
        private readonly StateMachine<FileTransferCallState> stateMachine;

        private readonly IWrappedFileTransferCall fileTransferCall;

        private readonly IFileTransferMessageParser fileTransferMessageParser;

        private readonly IFileTransferMessageSerializer fileTransferMessageSerializer;

        /// <summary>
        /// Takes the status, cancellation and Pending-check operations. Several handlers enqueue on
        /// it without awaiting the returned task.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        /// <summary>
        /// Set when CancelFileDownloadAsync starts a local cancel. The receiver reads it to tell
        /// whether a requestCancelled failure response means CancelledLocally or CancelledRemotely.
        /// </summary>
        private bool initiatedCancellation;
        /// <summary>
        /// Set inside a buffered operation once the data channel negotiation completes. The
        /// operation queued on entering StartDownload reads it to decide whether to report Pending.
        /// </summary>
        private bool isNegotiationComplete;

        /// <summary>
        /// Advanced by 2 on each call of GetNextFileTransferNotificationId. Starting at -1, the
        /// sender's values are 1, 3, 5. The receiver resets it to the invitation's request ID, so
        /// an ID of 4 gives 6, then 8.
        /// </summary>
        private int fileTransferNotificationId = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// The transition table for the state machine. Every active state can reach Failure,
        /// Cancelling and Disposed. Success, Failure and the two Cancelled states can reach only
        /// Disposed, so any other transition attempted from them returns false.
        /// </summary>
        static ManagedFileTransferCall()
        {
            // Set up state machine factory.
            StateMachineFactory
                .When(FileTransferCallState.Idle)
                .CanTransition(FileTransferCallState.Establishing)
                .CanTransition(FileTransferCallState.Incoming)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.Incoming)
                .CanTransition(FileTransferCallState.Accepting)
                .CanTransition(FileTransferCallState.Declined)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.Declined)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.Accepting)
                .CanTransition(FileTransferCallState.Established)
                .CanTransition(FileTransferCallState.Success)
                .CanTransition(FileTransferCallState.Failure)
                .CanTransition(FileTransferCallState.Cancelling)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.Establishing)
                .CanTransition(FileTransferCallState.Established)
                .CanTransition(FileTransferCallState.Success)
                .CanTransition(FileTransferCallState.Failure)
                .CanTransition(FileTransferCallState.Cancelling)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.Established)
                .CanTransition(FileTransferCallState.StartDownload)
                .CanTransition(FileTransferCallState.Success)
                .CanTransition(FileTransferCallState.Failure)
                .CanTransition(FileTransferCallState.Cancelling)
                .CanTransition(FileTransferCallState.Disposed);
            // StartDownload is entered on the sender when a valid download request arrives, and on
            // the receiver by StartFileDownloadAsync. Its only forward step is Sending.
            StateMachineFactory
                .When(FileTransferCallState.StartDownload)
                .CanTransition(FileTransferCallState.Sending)
                .CanTransition(FileTransferCallState.Success)
                .CanTransition(FileTransferCallState.Failure)
                .CanTransition(FileTransferCallState.Cancelling)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.Sending)
                .CanTransition(FileTransferCallState.Sent)
                .CanTransition(FileTransferCallState.Success)
                .CanTransition(FileTransferCallState.Failure)
                .CanTransition(FileTransferCallState.Cancelling)
                .CanTransition(FileTransferCallState.Disposed);
            // Cancelling exits only to the two Cancelled states or Disposed. Failure is not
            // listed, so failure transitions attempted during a cancel are refused.
            StateMachineFactory
                .When(FileTransferCallState.Cancelling)
                .CanTransition(FileTransferCallState.CancelledLocally)
                .CanTransition(FileTransferCallState.CancelledRemotely)
                .CanTransition(FileTransferCallState.Disposed);
            // Sent can only go on to Success or Disposed, so a failure or cancel attempted after
            // Sent is refused.
            StateMachineFactory
                .When(FileTransferCallState.Sent)
                .CanTransition(FileTransferCallState.Success)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.Success)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.Failure)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.CancelledLocally)
                .CanTransition(FileTransferCallState.Disposed);
            StateMachineFactory
                .When(FileTransferCallState.CancelledRemotely)
                .CanTransition(FileTransferCallState.Disposed);
        }

        /// <summary>
        /// Validates every argument, starts as the sender with RequestId 1, and subscribes to the
        /// wrapped call before looking at the invitation. The state machine must exist before
        /// InitializeFromInviteRequestData runs, because that method moves it from Idle to Incoming
        /// and throws if it cannot.
        /// </summary>
        public ManagedFileTransferCall(
            IWrappedFileTransferCall fileTransferCall,
            string remoteUserId,
            IFileTransferMessageParser fileTransferMessageParser,
            IFileTransferMessageSerializer fileTransferMessageSerializer,
            ISimpleAsyncOperationBuffer asyncOperationBuffer)
        {
            AssertionHelper.NotNull(fileTransferCall, "fileTransferCall");
            AssertionHelper.NotNull(remoteUserId, "remoteUserId");
            AssertionHelper.NotNull(fileTransferMessageParser, "fileTransferMessageParser");
            AssertionHelper.NotNull(fileTransferMessageSerializer, "fileTransferMessageSerializer");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");

            this.IsSender = true;
            this.fileTransferCall = fileTransferCall;
            this.RemoteUserId = remoteUserId;
            this.fileTransferMessageParser = fileTransferMessageParser;
            this.fileTransferMessageSerializer = fileTransferMessageSerializer;
            this.asyncOperationBuffer = asyncOperationBuffer;

            // Instantiate the state machine
            this.stateMachine = StateMachineFactory.CreateStateMachine();
            this.stateMachine.StateChanged += this.OnStateChanged;

            // Initialize request Id
            this.RequestId = 1;

            // Register event handlers
            this.fileTransferCall.StateChanged += this.OnCallStateChanged;
            this.fileTransferCall.CallMessageReceived += this.OnCallMessageReceived;
            this.fileTransferCall.NegotationCompleted += this.HandleNegotiationComplete;

            // Initialize from invitation if available
            if (this.fileTransferCall.InvitationMimeParts != null)
            {
                // A non-null invitation makes this the incoming side. When it is null the state
                // stays Idle until EstablishAsync moves it.
                this.InitializeFromInviteRequestData(this.fileTransferCall.InvitationMimeParts);
            }
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// The transfer's own state. It is separate from State, which is the wrapped call's
        /// signalling state.
        /// </summary>
        public FileTransferCallState FileTransferState
        {
            get { return this.stateMachine.State; }
        }

        public WrappedCallState State
        {
            get { return this.fileTransferCall.State; }
        }

        public string CallId
        {
            get { return this.fileTransferCall.CallId; }
        }

        public IWrappedParticipantEndpoint RemoteEndpoint
        {
            get { return this.fileTransferCall.RemoteEndpoint; }
        }

        public IWrappedConversation Conversation
        {
            get { return this.fileTransferCall.Conversation; }
        }

        public string RemoteUserId { get; }

        /// <summary>
        /// Set by EstablishAsync on the sender, or from the invitation on the receiver.
        /// ValidateFileInfo compares the file information in incoming requests against it together
        /// with FileName.
        /// </summary>
        public string FileTransferId { get; private set; }

        public string FileName { get; private set; }

        public long FileSize { get; private set; }

        public bool IsSender { get; private set; }

        /// <summary>
        /// The sender starts at 1 and adopts the numeric request ID of a valid download request.
        /// The receiver takes the invitation's ID and adds one when it reaches Established. It is
        /// sent as a string in the outgoing message bodies.
        /// </summary>
        public int RequestId { get; private set; }

        #endregion

        #region Instance Events

        public event EventHandler<StateChangedEventArgs<FileTransferCallState>>
            FileTransferStateChanged;

        public event EventHandler<WrappedCallStateChangedEventArgs> StateChanged;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Runs only once: the table lets every state move to Disposed, but nothing leaves
        /// Disposed, so a second call returns at once. Handlers come off before the call is
        /// terminated, so OnCallStateChanged does not see the Terminated change this causes. As an
        /// async void method it cannot be awaited, and termination errors are logged rather than
        /// thrown.
        /// </summary>
        public async void Dispose()
        {
            // Don't do anything if transition fails.
            if (!this.stateMachine.Transition(FileTransferCallState.Disposed))
            {
                return;
            }

            // Unregister event handlers
            this.fileTransferCall.StateChanged -= this.OnCallStateChanged;
            this.fileTransferCall.CallMessageReceived -= this.OnCallMessageReceived;
            this.fileTransferCall.NegotationCompleted -= this.HandleNegotiationComplete;

            try
            {
                await this.fileTransferCall.TerminateAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(
                    "Failed to clean-up the file transfer call '{0}'. " +
                    "See the exception for details.", ex, this.CallId);
            }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Establishing is allowed only from Idle, so a call built from an invitation (already
        /// Incoming) throws here. The file details are stored before the wrapped call is
        /// established, so ValidateFileInfo can check later requests against them. The state moves
        /// before the wrapped call is asked to establish. Established follows when
        /// HandleResponseCodeForSender gets a success response.
        /// </summary>
        public Task EstablishAsync(string fileName, long fileSize, string fileTransferId)
        {
            AssertionHelper.NotNullOrEmpty(fileName, "fileName");
            AssertionHelper.NotNull(fileTransferId, "fileTransferId");

            this.AssertNotDisposed("establish the file transfer call");

            // Transition from idle
            if (!this.stateMachine.Transition(FileTransferCallState.Establishing))
            {
                throw new InvalidOperationException(
                    $"Unable to establish outgoing file transfer call as the current state is " +
                    $"'{this.FileTransferState}'.");
            }

            this.FileName = fileName;
            this.FileSize = fileSize;
            this.FileTransferId = fileTransferId;

            Logger.Verbose(
                "Establishing file transfer call with ID '{0}' and request ID '{1}' for file " +
                "'{2}' of size '{3}'.",
                this.CallId, this.RequestId, this.FileName, this.FileSize);

            return this.fileTransferCall.EstablishAsync(
                this.RemoteUserId, fileName, fileSize, fileTransferId, this.RequestId);
        }

        /// <summary>
        /// Accepting is reachable only from Incoming. Established is reached later, when
        /// OnCallStateChanged sees the wrapped call become Established on the receiving side.
        /// </summary>
        public Task AcceptAsync()
        {
            this.AssertNotDisposed("accept the file transfer call");

            if (!this.stateMachine.Transition(FileTransferCallState.Accepting))
            {
                throw new InvalidOperationException(
                    $"Unable to accept incoming file transfer call as the current state is " +
                    $"'{this.FileTransferState}'.");
            }

            return this.fileTransferCall.AcceptAsync();
        }

        /// <summary>
        /// Declined is reachable only from Incoming and leads only to Disposed, so no later
        /// operation can move the call on.
        /// </summary>
        public void Decline()
        {
            this.AssertNotDisposed("decline the file transfer call");

            if (!this.stateMachine.Transition(FileTransferCallState.Declined))
            {
                throw new InvalidOperationException(
                    $"Unable to decline incoming file transfer call as the current state is " +
                    $"'{this.FileTransferState}'.");
            }

            this.fileTransferCall.Decline();
        }

        /// <summary>
        /// Same checks and state move as Decline. The response code is passed on to the wrapped
        /// call.
        /// </summary>
        public void Decline(int responseCode)
        {
            this.AssertNotDisposed("decline the file transfer call with response code");

            if (!this.stateMachine.Transition(FileTransferCallState.Declined))
            {
                throw new InvalidOperationException(
                    $"Unable to decline incoming file transfer call with response code " +
                    $"'{responseCode}'" +
                    $"as the current state is " +
                    $"'{this.FileTransferState}'.");
            }

            this.fileTransferCall.Decline(responseCode);
        }

        /// <summary>
        /// Allowed only on the receiver while in Established, StartDownload, Sending or Sent. The
        /// status is built and sent later, when the buffer runs DoReportFileStatusAsync.
        /// </summary>
        public Task ReportSuccessStatusAsync()
        {
            this.AssertNotDisposed("report file transfer success status");
            this.AssertNotSender("report file transfer success status");
            this.AssertEstablished("report file transfer success status");

            return this.ReportStatusAsync(FileTransferStatus.Success);
        }

        /// <summary>
        /// Moves to Sent before the message is sent. Sent is reachable only from Sending, so this
        /// succeeds only after the sender's Pending response, and a second call throws. The message
        /// carries the next notification ID and the current request ID.
        /// </summary>
        public Task ReportFileProgressAsync(long bytesReceived)
        {
            this.AssertEstablished("report progress");
            this.AssertNotDisposed("report progress");
            this.AssertNotSender("report progress");

            if (!this.stateMachine.Transition(FileTransferCallState.Sent))
            {
                throw new InvalidOperationException(
                    $"Unable to report file transfer progress as the current state is " +
                    $"'{this.FileTransferState}'.");
            }

            Logger.Verbose(
                "Attempting to report file transfer progress with '{0}' bytes received in call " +
                "with ID '{1}' and file name '{2}' and file size '{3}'.",
                bytesReceived, this.CallId, this.FileName, this.FileSize);

            var body = this.fileTransferMessageSerializer.GetReportFileProgressBody(
                this.GetNextFileTransferNotificationId().ToString(), this.RequestId.ToString(), 0, bytesReceived);

            return this.fileTransferCall.SendMessageAsync(
                new ContentType(FileTransferMediaType), WrappedMessageType.Info, body);
        }

        /// <summary>
        /// Receiver only. Moving to StartDownload first also queues the Pending check in
        /// OnStateChanged. The download stream is obtained before the download request is sent, and
        /// it is returned for the caller to read.
        /// </summary>
        public async Task<Stream> StartFileDownloadAsync()
        {
            this.AssertEstablished("start file download");
            this.AssertNotSender("start file download");
            this.AssertNotDisposed("start file download");

            if (!this.stateMachine.Transition(FileTransferCallState.StartDownload))
            {
                throw new InvalidOperationException(
                    $"Unable to start download on file transfer call as the current state is " +
                    $"'{this.FileTransferState}'.");
            }

            Logger.Verbose(
                "Attempting to start download in file transfer call with ID '{0}' for file with " +
                "ID '{1}', name '{2}' and size '{3}'.",
                this.CallId, this.FileTransferId, this.FileName, this.FileSize);

            var downloadStream = await this.fileTransferCall.GetDownloadStreamAsync();

            // Advances the notification counter. The download request body itself carries only the
            // request ID, file ID and name.
            this.GetNextFileTransferNotificationId();

            var messageBody = this.fileTransferMessageSerializer.GetFileDownloadBody(
                this.RequestId.ToString(), this.FileTransferId, this.FileName);

            await this.fileTransferCall.SendMessageAsync(
                new ContentType(FileTransferMediaType), WrappedMessageType.Info, messageBody);

            return downloadStream;
        }

        /// <summary>
        /// Copies the caller's stream into the wrapped call's upload stream for the current request
        /// ID, then flushes and disposes that upload stream. It then awaits the Success report and
        /// terminates the call. If the sender has reached Success by then, the Failure transition
        /// that termination triggers is refused, because Success can only move to Disposed.
        /// </summary>
        public async Task StartFileUploadAsync(Stream stream)
        {
            AssertionHelper.NotNull(stream, "stream");

            this.AssertNotDisposed("start file upload");
            this.AssertEstablished("start file upload");

            Logger.Verbose(
                "Attempting to start upload in file transfer call with ID '{0}' for file with ID " +
                "'{1}', name '{2}' and size '{3}'.",
                this.CallId, this.FileTransferId, this.FileName, this.FileSize);

            using (var uploadStream = await this.fileTransferCall.GetUploadStreamAsync(this.RequestId))
            {
                await stream.CopyToAsync(uploadStream);
                await uploadStream.FlushAsync();
            }

            await this.ReportStatusAsync(FileTransferStatus.Success);

            await this.fileTransferCall.TerminateAsync();
        }

        /// <summary>
        /// The state before Cancelling is captured first. DoCancelFileDownloadAsync picks its
        /// message from that state, and once the transition succeeds the machine already reads
        /// Cancelling. AssertEstablished limits this to Established, StartDownload, Sending or
        /// Sent, and all of these can move to Cancelling.
        /// </summary>
        public Task CancelFileDownloadAsync()
        {
            this.AssertNotDisposed("cancel file transfer");
            this.AssertEstablished("cancel file transfer");

            var previousState = this.FileTransferState;
            if (!this.stateMachine.Transition(FileTransferCallState.Cancelling))
            {
                throw new InvalidOperationException(
                    $"Unable to cancel file transfer on file transfer call as the current state is " +
                    $"'{this.FileTransferState}'.");
            }

            Logger.Verbose(
                "Attempting to cancel transfer in file transfer call with ID '{0}' for file with " +
                "ID '{1}', name '{2}' and size '{3}'.",
                this.CallId, this.FileTransferId, this.FileName, this.FileSize);

            // Set before the operation is queued, so a requestCancelled failure response that
            // arrives in the meantime is still read as a local cancel.
            this.initiatedCancellation = true;

            var operation = AsyncOperationFactory.FromFunction(
                () =>
                    this.DoCancelFileDownloadAsync(previousState));

            return this.asyncOperationBuffer.EnqueueAsync(operation);
        }

        /// <summary>
        /// Does not move the state machine itself. OnCallStateChanged turns the resulting
        /// Terminated call state into Failure, unless the current state cannot move to Failure (for
        /// example Success or Cancelling).
        /// </summary>
        public async Task TerminateAsync()
        {
            this.AssertNotDisposed("terminate file transfer call");

            await this.fileTransferCall.TerminateAsync();
        }

        /// <summary>
        /// Delegates to the wrapped call. This object's own subscriptions to that call are removed
        /// only in Dispose.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            this.fileTransferCall.UnregisterEventHandlers();
        }

        private static bool IsInvalidExternalFileTransfer()
        {
            return false;
        }

        /// <summary>
        /// State and disposal are checked now, but the body is built and sent only when the buffer
        /// runs DoReportFileStatusAsync. The state may change in between, and that method checks
        /// for Disposed again.
        /// </summary>
        private Task ReportStatusAsync(FileTransferStatus status)
        {
            this.AssertEstablished("report file transfer status");
            this.AssertNotDisposed("report file transfer status");

            Logger.Verbose(
                "Attempting to report file transfer status as '{0}' in call with ID '{1}' and " +
                "file name '{2}' by enqueueing asynchronous operation.",
                status, this.CallId, this.FileName);

            var operation = AsyncOperationFactory.FromFunction(() => this.DoReportFileStatusAsync(status));
            return this.asyncOperationBuffer.EnqueueAsync(operation);
        }

        /// <summary>
        /// Handles only Info messages whose media type matches FileTransferMediaType, ignoring
        /// case. A null content type compares unequal, so those messages are logged and left
        /// unconsumed as well.
        /// </summary>
        private void OnCallMessageReceived(
            object sender, ConsumableEventArgs<WrappedCallMessageReceivedEventArgs> consumableEventArgs)
        {
            var args = consumableEventArgs.EventData;
            if (args.MessageType != WrappedMessageType.Info ||
                !string.Equals(
                    FileTransferMediaType, args.ContentType?.MediaType, StringComparison.OrdinalIgnoreCase))
            {
                Logger.Verbose(
                    "Ignoring message received of type '{0}' and media type '{1}' in file " +
                    "transfer call with ID '{2}' as message was not valid in this context.",
                    args.MessageType, args.ContentType, this.CallId);
                return;
            }

            Logger.Info(
                "File transfer message received on call '{0}'. Sending acknowledgment of " +
                "receipt of message and attempting to deserialize message content.",
                this.CallId);

            try
            {
                // The message is acknowledged with 200 before it is parsed. If the acknowledgement
                // fails, the state moves to Failure, but the body is still parsed below and later
                // transitions are left to the state machine to accept or refuse.
                args.CallResponder.SendResponse(200);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(
                    "Unable to send acknowledge of successful receipt of file transfer message " +
                    "in call with ID '{0}'. Handling failure by transitioning to " +
                    "'Failure' state. See inner exception for details.",
                    ex, this.CallId);

                this.stateMachine.Transition(
                    FileTransferCallState.Failure,
                    null,
                    FileTransferFailureReason.InvalidRequestReceived);
            }
            catch (WrappedRealTimeException ex)
            {
                Logger.Error(
                    "Unable to send acknowledge of successful receipt of file transfer message " +
                    "in call with ID '{0}'. Handling failure by transitioning to " +
                    "'Failure' state. See inner exception for details.",
                    ex, this.CallId);

                this.stateMachine.Transition(
                    FileTransferCallState.Failure,
                    null,
                    FileTransferFailureReason.InvalidRequestReceived);
            }

            this.HandleFileTransferMessageReceived(args.MessageBody.ToArray());
            // Marked consumed whether or not parsing succeeded.
            consumableEventArgs.Consumed = true;
        }

        /// <summary>
        /// Advances the notification counter once per received message, then deserializes the body
        /// and dispatches it as a notify, request or response message. Only SerializationException
        /// is caught here: a body that fails to deserialize moves the call to Failure, while an
        /// unrecognised message kind is only logged.
        /// </summary>
        private void HandleFileTransferMessageReceived(byte[] messageBody)
        {
            AssertionHelper.NotNull(messageBody, "messageBody");

            // Check for invalid external file transfer
            if (this.IsSender && IsInvalidExternalFileTransfer())
            {
                this.stateMachine.Transition(
                    FileTransferCallState.Failure,
                    null,
                    FileTransferFailureReason.ExternalFileTransfersNotAllowed);

                Logger.Warn(
                    "Unable to handle file transfer message in outgoing file transfer call '{0}' as " +
                    "the file transfer represents an invalid external transfer.",
                    this.CallId);

                return;
            }

            this.GetNextFileTransferNotificationId();

            try
            {
                var message = this.fileTransferMessageParser.DeserializeMessage(messageBody);

                if (message is NotifyMessage notifyMessage)
                {
                    this.HandleNotifyMessageReceived(notifyMessage);
                }
                else if (message is RequestMessage requestMessage)
                {
                    this.HandleRequestMessageReceived(requestMessage);
                }
                else if (message is ResponseMessage responseMessage)
                {
                    this.HandleResponseMessageReceived(responseMessage);
                }
                else
                {
                    Logger.Error(
                        "Unable to handle deserialized file transfer message on call '{0}' as " +
                        "the message type '{1}' was not recognised.",
                        this.CallId, message.GetType());
                }
            }
            catch (SerializationException ex)
            {
                Logger.Error(
                    "Unable to deserialize incoming file transfer message. Declaring file " +
                    "transfer as failed. See inner exception for details.", ex);

                this.stateMachine.Transition(
                    FileTransferCallState.Failure,
                    null,
                    FileTransferFailureReason.InvalidRequestReceived);
            }
        }

        /// <summary>
        /// The async void signature lets callers continue at once. The method queues a
        /// requestCancelled failure response without changing state, and it logs a cancelled buffer
        /// operation.
        /// </summary>
        private async void ReportTransferCancelled()
        {
            if (this.FileTransferState == FileTransferCallState.Disposed)
            {
                Logger.Warn(
                    "Unable to report file transfer as cancelled in call with ID '{0}' as the " +
                    "instance has been disposed.",
                    this.CallId);
                return;
            }

            Logger.Verbose(
                "Attempting to report file transfer as cancelled in call with ID '{0}' and file name " +
                "'{1}' by enqueueing asynchronous operation.",
                this.CallId, this.FileName);

            try
            {
                var operation = AsyncOperationFactory.FromFunction(this.DoReportTransferCancelledAsync);
                await this.asyncOperationBuffer.EnqueueAsync(operation);
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error(
                    "Unable to report file transfer as cancelled in call with ID '{0}' as the " +
                    "operation was cancelled. See exception for details.",
                    ex, this.CallId);
            }
        }

        /// <summary>
        /// Runs from the buffer. The target state is chosen before sending, from the role, the
        /// status and the current state, and applied only after the send completes, so a failed
        /// send leaves the state unchanged. On the sender, Pending moves StartDownload to Sending.
        /// Any other status moves to Success unless the call is Cancelling; in that case the target
        /// stays Idle, which no table entry lists, so the state is kept.
        /// </summary>
        private async Task<object> DoReportFileStatusAsync(FileTransferStatus status)
        {
            if (this.FileTransferState == FileTransferCallState.Disposed)
            {
                Logger.Warn(
                    "Unable to report file transfer status as '{0}' in call with ID '{1}' as the " +
                    "instance has been disposed.",
                    status, this.CallId);

                return null;
            }

            // Determine the proper state according to the status
            var nextStateTransition = FileTransferCallState.Idle;
            if (this.IsSender)
            {
                if (status == FileTransferStatus.Pending)
                {
                    nextStateTransition = FileTransferCallState.Sending;
                }
                else if (this.FileTransferState != FileTransferCallState.Cancelling)
                {
                    nextStateTransition = FileTransferCallState.Success;
                }
            }
            else
            {
                // On the receiver, a status report made while Cancelling acknowledges the sender's
                // revoke, so the call ends as CancelledRemotely. Otherwise it acknowledges the
                // offered file, and the state stays for the download (Idle is never reached): the
                // receiver succeeds when the sender reports success.
                nextStateTransition = this.FileTransferState == FileTransferCallState.Cancelling
                    ? FileTransferCallState.CancelledRemotely
                    : FileTransferCallState.Idle;
            }

            // The counter advances even though the status body below carries only the request ID.
            this.GetNextFileTransferNotificationId();

            Logger.Verbose(
                "Sending file transfer message to report status as '{0}' on file transfer call " +
                "with ID '{1}'.",
                status, this.CallId);

            var body = this.fileTransferMessageSerializer.GetReportStatusBody(this.RequestId.ToString(), status);
            await this.fileTransferCall.SendMessageAsync(
                new ContentType(FileTransferMediaType), WrappedMessageType.Info, body);

            this.stateMachine.Transition(nextStateTransition);

            return null;
        }

        /// <summary>
        /// Sends a failure response with the requestCancelled reason and leaves the state as it is,
        /// unlike DoCancelFileDownloadAsync.
        /// </summary>
        private async Task<object> DoReportTransferCancelledAsync()
        {
            this.GetNextFileTransferNotificationId();

            Logger.Verbose(
                "Reporting file transfer as cancelled in call with ID '{0}' and file name " +
                "'{1}'.",
                this.CallId, this.FileName);

            var body = this.fileTransferMessageSerializer.GetFailureResponseWithReason(
                this.RequestId.ToString(), FileTransferStatus.Failure, ReasonRequestCancelled);
            
            // Send here
            await this.fileTransferCall.SendMessageAsync(
                new ContentType(FileTransferMediaType), WrappedMessageType.Info, body);

            return null;
        }

        /// <summary>
        /// Sender in Established (no download request accepted yet): sends a revoke and stays
        /// Cancelling until the receiver's success response gives CancelledLocally. Sender later:
        /// sends a requestCancelled failure, then moves to CancelledLocally. Receiver in
        /// Established: sends a requestDeclined failure, then moves to CancelledLocally. Receiver
        /// later: sends a cancel request and stays Cancelling until the sender's requestCancelled
        /// failure arrives, which initiatedCancellation turns into CancelledLocally.
        /// </summary>
        private async Task<object> DoCancelFileDownloadAsync(
            FileTransferCallState previousState)
        {
            var requiresCancelStateTransition = false;
            byte[] body;
            if (this.IsSender)
            {
                if (previousState == FileTransferCallState.Established)
                {
                    body = this.fileTransferMessageSerializer.GetRevokeBody(
                        this.RequestId.ToString(), false, this.FileTransferId, this.FileName);
                }
                else
                {
                    requiresCancelStateTransition = true;

                    this.GetNextFileTransferNotificationId();
                    body = this.fileTransferMessageSerializer.GetFailureResponseWithReason(
                        this.RequestId.ToString(), FileTransferStatus.Failure, ReasonRequestCancelled);
                }
            }
            else
            {
                if (previousState == FileTransferCallState.Established)
                {
                    requiresCancelStateTransition = true;

                    this.GetNextFileTransferNotificationId();

                    body = this.fileTransferMessageSerializer.GetFailureResponseWithReason(
                        this.RequestId.ToString(), FileTransferStatus.Failure, ReasonRequestDeclined);
                }
                else
                {
                    body = this.fileTransferMessageSerializer.GetCancelTransferBody(
                        this.RequestId.ToString(),
                        this.RequestId.ToString(), false, this.FileTransferId, this.FileName);
                }
            }

            Logger.Verbose(
                "Cancelling transfer in file transfer call with ID '{0}' for file with " +
                "ID '{1}', name '{2}' and size '{3}'.",
                this.CallId, this.FileTransferId, this.FileName, this.FileSize);
            
            await this.fileTransferCall.SendMessageAsync(
                new ContentType(FileTransferMediaType), WrappedMessageType.Info, body);

            if (requiresCancelStateTransition)
            {
                this.stateMachine.Transition(FileTransferCallState.CancelledLocally);
            }

            return null;
        }

        /// <summary>
        /// On the sender, a progress notification marks the transfer Sent, and any other notify
        /// kind is ignored with a warning. The receiver never expects notifications, so it fails
        /// with NotifyReceivedWrongState.
        /// </summary>
        private void HandleNotifyMessageReceived(NotifyMessage message)
        {
            AssertionHelper.NotNull(message, "message");

            if (this.IsSender)
            {
                var notifyMessage = message as FileTransferProgressNotifyMessage;
                if (notifyMessage == null)
                {
                    Logger.Warn(
                        "Unable to process file transfer notification message in outgoing file " +
                        "transfer call with ID '{0}' as message type '{1}' was not recognised.",
                        this.CallId, message.GetType());
                    return;
                }

                // Transition to "Sent"
                Logger.Verbose(
                    "Handling receipt of file transfer progress notification in outgoing file transfer call " +
                    "with ID '{0}' by declaring the transfer as 'Sent'.",
                    this.CallId);

                // Sent is reachable only from Sending, so a progress notification that arrives
                // before the Pending report has moved the call to Sending only logs a warning.
                if (!this.stateMachine.Transition(FileTransferCallState.Sent))
                {
                    Logger.Warn(
                        "Unable to declare outgoing file transfer as 'Sent' in file transfer call with ID " +
                        "'{0}' as the current state is '{1}'.",
                        this.CallId, this.FileTransferState);
                }
            }
            else
            {
                Logger.Verbose(
                    "Handling receipt of notification message in incoming file transfer " +
                    "call with ID '{0}' by declaring the transfer as failed. Only the sender " +
                    "should receive notification messages.", this.CallId);

                this.stateMachine.Transition(
                    FileTransferCallState.Failure, null,
                    FileTransferFailureReason.NotifyReceivedWrongState);
            }
        }

        /// <summary>
        /// Pairs with the StartDownload branch in OnStateChanged. The Pending report is made once
        /// both negotiation and StartDownload have happened, by whichever buffered operation runs
        /// after the other. The flag is set inside the operation, after the state check, and the
        /// enqueue is not awaited.
        /// </summary>
        private void HandleNegotiationComplete(object sender, EventArgs eventArgs)
        {
            Logger.Info(
                "The data flow channel in file transfer call with ID '{0}' has successfully been negotiated.",
                this.CallId);

            var operation = AsyncOperationFactory.FromFunction<object>(() =>
            {
                if (this.FileTransferState == FileTransferCallState.StartDownload)
                {
                    // Queues a further buffered operation instead of sending here, and its task is
                    // not awaited.
                    this.ReportStatusAsync(FileTransferStatus.Pending);
                }

                this.isNegotiationComplete = true;
                return null;
            });

            this.asyncOperationBuffer.EnqueueAsync(operation);
        }

        private void HandleRequestMessageReceived(RequestMessage message)
        {
            AssertionHelper.NotNull(message, "message");

            if (this.IsSender)
            {
                this.HandleRequestMessageForSender(message);
            }
            else
            {
                this.HandleRequestMessageForReceiver(message);
            }
        }

        /// <summary>
        /// The status and the role decide the outcome. The reason is consulted only for Failure
        /// responses.
        /// </summary>
        private void HandleResponseMessageReceived(ResponseMessage message)
        {
            AssertionHelper.NotNull(message, "message");

            var responseCode = message.Status;
            var reason = message.Reason;
            if (this.IsSender)
            {
                this.HandleResponseCodeForSender(responseCode, reason);
            }
            else
            {
                this.HandleResponseCodeForReceiver(responseCode, reason);
            }
        }

        /// <summary>
        /// A download request starts the upload handshake and a cancel request starts a remote
        /// cancel. Any other request fails with InvalidRequestReceived.
        /// </summary>
        private void HandleRequestMessageForSender(RequestMessage message)
        {
            AssertionHelper.NotNull(message, "message");

            var downloadFileRequestMessage = message as DownloadFileRequestMessage;
            if (downloadFileRequestMessage != null)
            {
                this.HandleDownloadFileRequestForSender(downloadFileRequestMessage, message.RequestId);
            }
            else if (message is CancelTransferRequestMessage cancelTransferRequestMessage)
            {
                this.HandleCancelFileRequestForSender(cancelTransferRequestMessage);
            }
            else
            {
                Logger.Error(
                    "Unable to handle file transfer request message in outgoing file transfer " +
                    "call with ID '{0}' as the message type '{1}' was not recognised. " +
                    "Declaring transfer as failed.",
                    this.CallId, message.GetType());

                this.stateMachine.Transition(
                    FileTransferCallState.Failure, null,
                    FileTransferFailureReason.InvalidRequestReceived);
            }
        }

        /// <summary>
        /// A request whose file name or ID differs from this call's fails in ValidateFileInfo and
        /// is ignored here. Otherwise the sender adopts the receiver's request ID if it parses as
        /// an integer: "7" replaces 1 with 7, while a non-numeric ID keeps the current value. It
        /// then moves to StartDownload, which only Established allows; from any other state it
        /// attempts Failure instead.
        /// </summary>
        private void HandleDownloadFileRequestForSender(DownloadFileRequestMessage downloadFileRequestMessage, string requestId)
        {
            AssertionHelper.NotNull(downloadFileRequestMessage, "downloadFileRequestMessage");
            AssertionHelper.NotNullOrEmpty(requestId, "requestId");

            var fileInfo = downloadFileRequestMessage.FileInfo;
            if (!this.ValidateFileInfo(fileInfo))
            {
                Logger.Warn(
                    "Ignoring file download request on outgoing file transfer call with ID '{0}' as " +
                    "the file information '{1}' did not match that defined by the call.",
                    this.CallId, fileInfo);
                return;
            }
            
            if (int.TryParse(requestId, out var parsedRequestId))
            {
                if (this.RequestId != parsedRequestId)
                {
                    this.RequestId = parsedRequestId;
                }
            }

            Logger.Verbose(
                "Handling file download request on outoging file transfer call with ID '{0}' by " +
                "attempting to start the download.",
                this.CallId);

            if (!this.stateMachine.Transition(FileTransferCallState.StartDownload))
            {
                Logger.Error(
                    "Unable to start download in outgoing file transfer call with ID '{0}' as the current " +
                    "state is '{1}'. Declaring the transfer as failed.",
                    this.CallId, this.FileTransferState);

                this.stateMachine.Transition(
                    FileTransferCallState.Failure, null,
                    FileTransferFailureReason.RequestReceivedWrongState);
            }
        }

        /// <summary>
        /// Once the file information matches, a successful move to Cancelling queues both a success
        /// status and a requestCancelled failure report. If the move is refused (for example after
        /// Success), nothing is sent.
        /// </summary>
        private void HandleCancelFileRequestForSender(CancelTransferRequestMessage cancelTransferRequest)
        {
            AssertionHelper.NotNull(cancelTransferRequest, "cancelTransferRequest");

            var fileInfo = cancelTransferRequest.FileInfo;
            if (!this.ValidateFileInfo(fileInfo))
            {
                Logger.Warn(
                    "Ignoring cancel file transfer request for outgoing file transfer call with ID " +
                    "'{0}' as the file information '{1}' did not match that defined by the call.",
                    this.CallId, fileInfo);
                return;
            }

            Logger.Verbose(
                "Handling cancel file transfer request for outgoing file transfer call with ID " +
                "'{0}' by declaring the call as cancelled.",
                this.CallId);

            if (this.stateMachine.Transition(FileTransferCallState.Cancelling))
            {
                this.SendSuccessAndReportTransferCancelled();
            }
        }

        /// <summary>
        /// Only a revoke is expected on the receiver. It moves the call to Cancelling and then
        /// reports a Success status; if Cancelling is refused, only a warning is logged. Any other
        /// request fails with RequestReceivedWrongState.
        /// </summary>
        private void HandleRequestMessageForReceiver(RequestMessage message)
        {
            AssertionHelper.NotNull(message, "message");

            if (message is RevokeFileRequestMessage)
            {
                Logger.Verbose(
                    "Handling revoke file transfer message on incoming file transfer call with " +
                    "ID '{0}' by declaring the call as cancelled.",
                    this.CallId);

                if (!this.stateMachine.Transition(FileTransferCallState.Cancelling))
                {
                    Logger.Warn(
                        "Unable to declare file transfer call with ID '{0}' as cancelled as the " +
                        "current state is '{1}'.",
                        this.CallId, this.FileTransferState);
                    return;
                }

                this.ReportStatusAsync(FileTransferStatus.Success);
            }
            else
            {
                Logger.Verbose(
                    "Unable to handle file transfer request message on incoming file transfer call " +
                    "with ID '{0}' as the message type '{1}' was not expected. " +
                    "Declaring the transfer as failed.",
                    this.CallId, message.GetType());

                this.stateMachine.Transition(
                    FileTransferCallState.Failure, null,
                    FileTransferFailureReason.RequestReceivedWrongState);
            }
        }

        /// <summary>
        /// A Success response while Cancelling acknowledges the sender's revoke and ends in
        /// CancelledLocally. Otherwise it moves the call to Established, and a repeated success
        /// after Established is refused and falls to Failure. A failure carrying requestDeclined
        /// ends in CancelledRemotely, and any other failure or status ends in Failure with
        /// InvalidResponseForSender.
        /// </summary>
        private void HandleResponseCodeForSender(FileTransferStatus responseCode, string reason)
        {
            switch (responseCode)
            {
                case FileTransferStatus.Success:
                    if (this.FileTransferState == FileTransferCallState.Cancelling)
                    {
                        Logger.Verbose(
                            "Ignoring file transfer success response in outgoing file transfer call with ID " +
                            "'{0}' as the transfer has been cancelled locally.",
                            this.CallId);

                        this.stateMachine.Transition(FileTransferCallState.CancelledLocally);
                    }
                    else
                    {
                        Logger.Verbose(
                            "Handling file transfer success response in outgoing file transfer call with ID '{0}' " +
                            "by declaring call as established.",
                            this.CallId);

                        if (!this.stateMachine.Transition(FileTransferCallState.Established))
                        {
                            Logger.Warn(
                                "Unable to declare outgoing file transfer call with ID '{0}' as established as " +
                                "the current state is '{1}'. Declaring the transfer as failed.",
                                this.CallId, this.FileTransferState);

                            this.stateMachine.Transition(
                                FileTransferCallState.Failure, null,
                                FileTransferFailureReason.ResponseForSenderWrongState);
                        }
                    }
                    break;

                case FileTransferStatus.Failure:
                    if (string.Equals(ReasonRequestDeclined, reason, StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.Verbose(
                            "Handling file transfer failure response in outgoing file transfer call with ID '{0}' " +
                            "by declaring call as cancelled remotely.",
                            this.CallId);

                        this.stateMachine.Transition(FileTransferCallState.CancelledRemotely);
                    }
                    else
                    {
                        Logger.Verbose(
                            "Handling file transfer failure response in outgoing file transfer call with ID '{0}' " +
                            "by declaring transfer as failed.",
                            this.CallId);

                        this.stateMachine.Transition(
                            FileTransferCallState.Failure, null,
                            FileTransferFailureReason.InvalidResponseForSender);
                    }
                    break;

                default:
                    Logger.Error(
                        "Unable to handle file transfer response of unknown type '{0}' in outgoing " +
                        "file transfer call with ID '{1}' by declaring transfer as failed.",
                        responseCode, this.CallId);

                    this.stateMachine.Transition(
                        FileTransferCallState.Failure, null, FileTransferFailureReason.InvalidResponseForSender);
                    break;
            }
        }

        /// <summary>
        /// Success ends the transfer, unless the call is Cancelling, where it is ignored. Pending
        /// answers the download request. A requestCancelled failure becomes CancelledLocally if
        /// this side began the cancel, otherwise CancelledRemotely. Both Cancelled states are
        /// reachable only from Cancelling, so from any other state it falls to Failure.
        /// </summary>
        private void HandleResponseCodeForReceiver(FileTransferStatus responseCode, string reason)
        {
            switch (responseCode)
            {
                case FileTransferStatus.Success:
                    if (this.FileTransferState == FileTransferCallState.Cancelling)
                    {
                        Logger.Verbose(
                            "Ignoring file transfer success response in incoming file transfer call with ID '{0}' " +
                            "as the transfer is being cancelled.",
                            this.CallId);
                    }
                    else
                    {
                        Logger.Verbose(
                            "Handling file transfer success response in incoming file transfer call with ID '{0}' " +
                            "by declaring transfer as success.",
                            this.CallId);

                        if (!this.stateMachine.Transition(FileTransferCallState.Success))
                        {
                            Logger.Warn(
                                "Unable to declare file transfer as success in file transfer call with ID '{0}' as the " +
                                "current state is '{1}'. Declaring file transfer as failed.",
                                this.CallId, this.FileTransferState);

                            this.stateMachine.Transition(
                                FileTransferCallState.Failure, null,
                                FileTransferFailureReason.ResponseForReceiverWrongState);
                        }
                    }
                    break;

                case FileTransferStatus.Pending:
                    Logger.Verbose(
                        "Handling file transfer pending response in incoming file transfer call with ID '{0}' " +
                        "by declaring transfer as sending.",
                        this.CallId);

                    // Sending is reachable only from StartDownload. A Pending response before
                    // StartFileDownloadAsync, or a repeated one, therefore fails the transfer.
                    if (!this.stateMachine.Transition(FileTransferCallState.Sending))
                    {
                        Logger.Warn(
                            "Unable to declare file transfer as sending in file transfer call with ID '{0}' as the " +
                            "current state is '{1}'. Declaring file transfer as failed.",
                            this.CallId, this.FileTransferState);

                        this.stateMachine.Transition(
                            FileTransferCallState.Failure, null,
                            FileTransferFailureReason.ResponseForReceiverWrongState);
                    }
                    break;

                case FileTransferStatus.Failure:
                    if (string.Equals(ReasonRequestCancelled, reason, StringComparison.OrdinalIgnoreCase))
                    {
                        // initiatedCancellation is set only by CancelFileDownloadAsync, so without
                        // a local cancel the response is taken as a remote cancel.
                        var targetState = this.initiatedCancellation
                            ? FileTransferCallState.CancelledLocally
                            : FileTransferCallState.CancelledRemotely;

                        Logger.Verbose(
                            "Handling file transfer cancellation response in incoming file transfer call with ID " +
                            "'{0}' by declaring transfer as '{1}'.",
                            this.CallId, targetState);

                        if (!this.stateMachine.Transition(targetState))
                        {
                            Logger.Warn(
                                "Unable to declare file transfer as '{0}' in file transfer call with ID " +
                                "'{1}' as the current state is " +
                                "'{2}'. Declaring file transfer as failed.",
                                targetState, this.CallId, this.FileTransferState);

                            this.stateMachine.Transition(
                                FileTransferCallState.Failure, null,
                                FileTransferFailureReason.ResponseForReceiverWrongState);
                        }
                    }
                    else
                    {
                        Logger.Verbose(
                            "Handling file transfer failure response in incoming file transfer call with ID '{0}' " +
                            "by declaring transfer as failed.",
                            this.CallId);

                        this.stateMachine.Transition(
                            FileTransferCallState.Failure, null,
                            FileTransferFailureReason.InvalidResponseForSender);
                    }
                    break;

                default:
                    this.stateMachine.Transition(
                        FileTransferCallState.Failure,
                        null,
                        FileTransferFailureReason.InvalidResponseForSender);
                    break;
            }
        }

        /// <summary>
        /// Compares the name and then the ID, ignoring case. The first mismatch moves the call to
        /// Failure with a reason naming that field and returns false, so callers only log and stop.
        /// Where Failure is refused (for example while Cancelling), only false is returned.
        /// </summary>
        private bool ValidateFileInfo(FileInfo fileInfo)
        {
            AssertionHelper.NotNull(fileInfo, "fileInfo");

            if (!string.Equals(this.FileName, fileInfo.Name, StringComparison.OrdinalIgnoreCase))
            {
                this.stateMachine.Transition(
                    FileTransferCallState.Failure,
                    null,
                    FileTransferFailureReason.InvalidRequestFileName);
                return false;
            }

            if (!string.Equals(this.FileTransferId, fileInfo.Id, StringComparison.OrdinalIgnoreCase))
            {
                this.stateMachine.Transition(
                    FileTransferCallState.Failure,
                    null,
                    FileTransferFailureReason.InvalidRequestId);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both reports go through the buffer, with the success status queued first. Neither task
        /// is awaited.
        /// </summary>
        private void SendSuccessAndReportTransferCancelled()
        {
            this.ReportStatusAsync(FileTransferStatus.Success);
            this.ReportTransferCancelled();
        }

        /// <summary>
        /// Every termination is recorded as Failure, and only the reason varies. OnCallStateChanged
        /// always passes false, so the sender records TerminatedRemotely and the receiver
        /// TerminatedLocally. From states such as Success, Declined, Incoming, Cancelling or the
        /// Cancelled states, the Failure transition is refused and the earlier outcome stays.
        /// </summary>
        private void HandleCallTerminated(bool terminatedRemotely)
        {
            Logger.Info(
                "The underlying call state for file transfer call with ID '{0}' has changed to " +
                "'Terminated'. Updating file transfer call state to terminated.",
                this.CallId);

            if (this.IsSender || terminatedRemotely)
            {
                this.stateMachine.Transition(
                    FileTransferCallState.Failure, null, FileTransferFailureReason.TerminatedRemotely);
            }
            else
            {
                this.stateMachine.Transition(
                    FileTransferCallState.Failure, null, FileTransferFailureReason.TerminatedLocally);
            }
        }

        /// <summary>
        /// Interlocked.Add applies the increment atomically and returns the value after adding, so
        /// handlers and buffered operations each get a distinct number.
        /// </summary>
        private int GetNextFileTransferNotificationId()
        {
            return Interlocked.Add(ref this.fileTransferNotificationId, 2);
        }

        /// <summary>
        /// Moves Idle to Incoming, then takes the first invitation part with the file transfer
        /// media type (ignoring case). That part makes this side the receiver and supplies the file
        /// name, size, ID and request ID from its parsed XML. The notification counter restarts at
        /// the request ID, so a request ID of 4 gives 6 as the next notification ID. Parts of other
        /// types are skipped.
        /// </summary>
        private void InitializeFromInviteRequestData(
            IEnumerable<WrappedMimePartContentDescription> mimeParts)
        {
            AssertionHelper.NotNull(mimeParts, "mimeParts");

            this.AssertNotDisposed("initialize incoming call");

            if (!this.stateMachine.Transition(FileTransferCallState.Incoming))
            {
                throw new InvalidOperationException(
                    $"Unable to initialize incoming file transfer call as the call state is " +
                    $"'{this.FileTransferState}'.");
            }

            Logger.Info(
                "Initializing incoming file transfer call with ID '{0}' from invitation with " +
                "request ID '{1}' for a file with ID '{2}', name '{3}' and size '{4}'.",
                this.CallId, this.RequestId, this.FileTransferId, this.FileName, this.FileSize);

            foreach (var mimePart in mimeParts)
            {
                if (!string.Equals(
                    FileTransferMediaType, mimePart.ContentType.MediaType, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                this.IsSender = false;
                var body = mimePart.Body;
                var incomingFileTransferInfo = this.fileTransferMessageParser.ParseTransferXml(
                    body.ToArray(), mimePart.ContentTransferEncoding);
                this.FileName = incomingFileTransferInfo.FileInfo.Name;
                this.FileSize = incomingFileTransferInfo.FileInfo.Size;
                this.FileTransferId = incomingFileTransferInfo.FileInfo.Id;
                this.RequestId = incomingFileTransferInfo.RequestId;
                this.fileTransferNotificationId = this.RequestId;
                return;
            }
        }

        /// <summary>
        /// Only the receiver takes Established from the wrapped call; the sender reaches
        /// Established through the remote success response. A Terminated call state becomes Failure
        /// through HandleCallTerminated. The wrapped event is re-raised as StateChanged after these
        /// internal transitions.
        /// </summary>
        private void OnCallStateChanged(object sender, WrappedCallStateChangedEventArgs callStateChangedEventArgs)
        {
            if (!this.IsSender && callStateChangedEventArgs.State == WrappedCallState.Established)
            {
                if (!this.stateMachine.Transition(FileTransferCallState.Established))
                {
                    Logger.Error(
                        "Unable to establish incoming file transfer call with ID '{0}' as the current " +
                        "state is '{1}'.",
                        this.CallId, this.FileTransferState);
                }
            }

            if (callStateChangedEventArgs.State == WrappedCallState.Terminated)
            {
                this.HandleCallTerminated(false);
            }

            EventUtilities.SafeRaise(this, ref this.StateChanged, callStateChangedEventArgs);
        }

        /// <summary>
        /// Runs on every transition. A receiver entering Established increments RequestId before
        /// listeners hear of the change, so 4 from the invitation becomes 5. Entering StartDownload
        /// queues the Pending check that pairs with HandleNegotiationComplete. Listeners then get
        /// new args with the same previous state, new state and metadata, and with this instance as
        /// sender.
        /// </summary>
        private void OnStateChanged(
            object sender, StateChangedEventArgs<FileTransferCallState> stateChangedEventArgs)
        {
            Logger.Info(
                "The file transfer call state has changed from '{0}' to '{1}'. The state change " +
                "will be propagated.",
                stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState);

            // Increase request Id when starting "validate state", specifically, when a
            // request comes from the sender and this call is the receiving end.
            if (!this.IsSender && stateChangedEventArgs.NewState == FileTransferCallState.Established)
            {
                this.RequestId++;
            }

            // Handle downloading message
            if (stateChangedEventArgs.NewState == FileTransferCallState.StartDownload)
            {
                var operation = AsyncOperationFactory.FromFunction<object>(() =>
                {
                    if (this.isNegotiationComplete)
                    {
                        this.ReportStatusAsync(FileTransferStatus.Pending);
                    }

                    return null;
                });

                this.asyncOperationBuffer.EnqueueAsync(operation);
            }

            EventUtilities.SafeRaise(
                this, ref this.FileTransferStateChanged,
                new StateChangedEventArgs<FileTransferCallState>(
                    stateChangedEventArgs.PreviousState,
                    stateChangedEventArgs.NewState,
                    stateChangedEventArgs.Metadata));
        }

        /// <summary>
        /// Throws InvalidOperationException on the sending side. Receiver-only operations call it.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0", Justification = "Supplied by compiler.")]
        private void AssertNotSender(string description)
        {
            AssertionHelper.NotNullOrEmpty(description, "description");

            if (this.IsSender)
            {
                throw new InvalidOperationException(
                    $"Unable to '{description}' in file transfer call with ID '{this.CallId}' as this " +
                    $"operation is only applicable to the file receiver.");
            }
        }

        /// <summary>
        /// Checks disposal first, so a disposed call raises ObjectDisposedException rather than
        /// InvalidOperationException. It then requires Established, StartDownload, Sending or Sent.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0", Justification = "Supplied by compiler.")]
        private void AssertEstablished(string description)
        {
            AssertionHelper.NotNullOrEmpty(description, "description");

            this.AssertNotDisposed(description);

            // Ignore the state of the underlying file transfer call at this point as call becomes
            // established internally before the file transfer.
            if (this.FileTransferState != FileTransferCallState.Established &&
                this.FileTransferState != FileTransferCallState.Sending && 
                this.FileTransferState != FileTransferCallState.Sent && 
                this.FileTransferState != FileTransferCallState.StartDownload) 
            {
                throw new InvalidOperationException(
                    $"Unable to '{description}' as the file transfer call with ID '{this.CallId}' is " +
                    $"currently '{this.FileTransferState}'.");
            }
        }

        /// <summary>
        /// Throws ObjectDisposedException once Dispose has moved the state to Disposed, with the
        /// description in the message.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0", Justification = "Supplied by compiler.")]
        private void AssertNotDisposed(string description)
        {
            AssertionHelper.NotNullOrEmpty(description, "description");

            if (this.FileTransferState == FileTransferCallState.Disposed)
            {
                throw new ObjectDisposedException(
                    $"Unable to '{description}' as the file transfer call with ID '{this.CallId}' has " +
                    $"been disposed.");
            }
        }

        #endregion
    }
}
