/*
 * UCMA call restricted to the single "data" media type, with Task wrappers over the Begin/End
 * establish, terminate and send-message operations. When the platform asks the call to configure a
 * media flow, the call keeps that flow as a FileTransferFlow and re-raises the flow's
 * NegotiationCompleted event. The download and upload stream accessors work only after that step.
 * Incoming call messages are raised as consumable events, and the Consumed flag is handed back to
 * the base class. Transfer and transfer-notification requests are ignored.
 */
using System;
using System.Collections.Generic;
using System.Net.Mime;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Internal.Collaboration;
using Microsoft.Rtc.Signaling;
using System.Collections.ObjectModel;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal sealed class FileTransferCall : Microsoft.Rtc.Collaboration.Call
    {
        private const string DataMediaType = "data";
        private FileTransferFlow flow;

        public FileTransferCall(Conversation conversation) : base(conversation)
        {
        }

        public event EventHandler<EventArgs> NegotiationCompleted;
        public event EventHandler<ConsumableEventArgs<CallMessageReceivedEventArgs>> CallMessageReceived;

        public override String DefaultMediaType
        {
            get
            {
                return DataMediaType;
            }

            set
            {
                // Only "data", in any letter case, is accepted; null also throws. Nothing is
                // stored, because the getter returns the constant.
                if ((value == null) || (!value.Equals(DataMediaType, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new ArgumentException("Failed to set the default media type for the file transfer call with Id '" + CallId + "' as it was given an invalid value '" + value);
                }
            }
        }

        public override ReadOnlyCollection<String> SupportedMediaTypes
        {
            get
            {
                return new ReadOnlyCollection<String>(new[] { DataMediaType });
            }
        }

        public IEnumerable<MimePartContentDescription> InvitationMimeParts { get; set; }

        public System.Threading.Tasks.Task<CallMessageData> EstablishAsync(string destinationUri, string fileTransferId, FileTransferCallEstablishOptions options)
        {
            AssertionHelper.NotNullOrEmpty(destinationUri, "destinationUri");
            AssertionHelper.NotNullOrEmpty(fileTransferId, "fileTransferId");
            AssertionHelper.NotNull(options, "options");

            // FromAsync passes destinationUri and options to BeginEstablish, with null as the
            // async state.
            return Task.Factory.FromAsync<String, FileTransferCallEstablishOptions, CallMessageData>(BeginEstablish, EndEstablish, destinationUri, options, null);
        }

        public System.Threading.Tasks.Task TerminateAsync()
        {
            return Task.Factory.FromAsync(BeginTerminate, EndTerminate, null);
        }

        public System.Threading.Tasks.Task SendMessageAsync(ContentType contentType, MessageType messageType, byte[] messageBody)
        {
            AssertionHelper.NotNull(contentType, "contentType");
            AssertionHelper.NotNull(messageBody, "messageBody");

            // The lambda adapts BeginSendMessage, whose argument list does not fit FromAsync
            // directly, and passes null in its fourth argument.
            return Task.Factory.FromAsync<SipResponseData>(((asyncCallback, state) => BeginSendMessage(messageType, contentType, messageBody, null, asyncCallback, state)), EndSendMessage, null);
        }

        public System.Threading.Tasks.Task<System.IO.Stream> GetDownloadStreamAsync()
        {
            // flow is assigned only in HandleFlowConfigurationRequested, so a call made before the
            // platform configures the flow throws.
            if (flow == null)
            {
                throw new InvalidOperationException("Unable to get download stream in file transfer call '" + CallId + "' as the flow does not exist.");
            }

            // The stream is obtained synchronously and wrapped in an already-completed task.
            return Task.FromResult(flow.GetDownloadStream());
        }

        public System.Threading.Tasks.Task<System.IO.Stream> GetUploadStreamAsync(int requestId)
        {
            if (flow == null)
            {
                throw new InvalidOperationException(String.Format("Unable to get upload stream in file transfer call '{0}' using request ID '{1}' as the flow does not exist.", CallId, requestId));
            }

            return flow.GetUploadStreamAsync(requestId);
        }

        protected override void HandleTransferReceived(CallTransferReceivedEventArgs e)
        {
        }

        protected override void HandleTransferNotificationReceived(TransferStateChangedEventArgs e)
        {
        }

        protected override bool HandleCallMessageReceived(CallMessageReceivedEventArgs callMessageReceivedEventArgs)
        {
            var consumableEventArgs = new ConsumableEventArgs<CallMessageReceivedEventArgs>(callMessageReceivedEventArgs);
            EventUtilities.SafeRaise(this, ref CallMessageReceived, consumableEventArgs);

            // Whatever handlers set on Consumed is reported back to the base class as the result.
            return consumableEventArgs.Consumed;
        }

        protected override bool HandleFlowConfigurationRequested(MediaFlow mediaFlow)
        {
            // The cast assumes the platform supplies a FileTransferFlow; any other flow type
            // throws InvalidCastException.
            flow = (FileTransferFlow)mediaFlow;
            flow.NegotiationCompleted += HandleNegotiationComplete;

            return true;
        }

        private void HandleNegotiationComplete(object sender, EventArgs eventArgs)
        {
            EventUtilities.SafeRaise(this, ref NegotiationCompleted, new EventArgs());
        }
    }
}
