using System;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides an asynchronous operation that facilitates the sending of a multiparty message
    /// via the underlying UCMA platform by means of a particular instant messaging call.
    /// </summary>
    internal sealed class MultipartyChatSendMessageAsyncOperation  :
        AbstractAsyncOperation<IMessage>
    {
        /// <summary>
        /// The chat ID is only carried into log lines; the call decides where the message actually
        /// goes.
        /// </summary>
        private readonly string multipartyChatId;
        private readonly IMessageFormatter<IMessageContent, IWrappedOutboundInstantMessage> outboundMessageFormatter;
        private readonly IWrappedInstantMessagingCall instantMessagingCall;
        private readonly ITimestampProvider timestampProvider;
        /// <summary>
        /// Supplied per operation rather than by the factory, so each caller controls which
        /// ordering sequence its messages draw from.
        /// </summary>
        private readonly IOrderingIdProvider messageOrderingIdProvider;
        private readonly IMessageContent messageContent;
        private readonly IDependencyResolver<string> localUserResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatSendMessageAsyncOperation" /> class.
        /// </summary>
        /// <param name="messageContent">The content of the message to send.</param>
        /// <param name="multipartyChatId">The ID of the multiparty chat in which to send the message.</param>
        /// <param name="outboundMessageFormatter">
        /// An <see cref="IWrappedOutboundInstantMessage"/> formatter that can format message structures created 
        /// according to the abstract multiparty chat message model into the concrete outbound instant message
        /// structures required by the underlying UCMA platform.
        /// </param>
        /// <param name="call">The instant messaging call on which to send the message.</param>
        /// <param name="timestampProvider">A utility through which current timestamps may be obtained.</param>
        /// <param name="messageOrderingIdProvider">A utility through which unique message ordering identities may be obtained.</param>
        /// <param name="localUserResolver">A utility through which the local user identity may be obtained.</param>
        public MultipartyChatSendMessageAsyncOperation(
            IMessageContent messageContent,
            string multipartyChatId,
            IMessageFormatter<IMessageContent, IWrappedOutboundInstantMessage> outboundMessageFormatter,
            IWrappedInstantMessagingCall call,
            ITimestampProvider timestampProvider,
            IOrderingIdProvider messageOrderingIdProvider,
            IDependencyResolver<string> localUserResolver)
        {
            // All arguments are checked here even though the factory checks most of them, so a
            // direct construction fails fast rather than inside the asynchronous processing.
            AssertionHelper.NotNull(messageContent, "messageContent");
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(outboundMessageFormatter, "outboundMessageFormatter");
            AssertionHelper.NotNull(call, "call");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
            AssertionHelper.NotNull(localUserResolver, "localUserResolver");

            this.messageContent = messageContent;
            this.multipartyChatId = multipartyChatId;
            this.outboundMessageFormatter = outboundMessageFormatter;
            this.instantMessagingCall = call;
            this.timestampProvider = timestampProvider;
            this.messageOrderingIdProvider = messageOrderingIdProvider;
            this.localUserResolver = localUserResolver;
        }

        /// <summary>
        /// Performs the processing for the operation.
        /// </summary>
        protected override async void DoProcess()
        {
            // Every failure is turned into a completion exception because this method is async
            // void, and an exception escaping it would not reach the caller of the operation.
            try
            {
                
                // Format the outbound message.
                IWrappedOutboundInstantMessage outboundMessage = outboundMessageFormatter.Format(messageContent);
                
                // The conversation and conference session are read here only for logging, so a
                // null conference session on the call would fail before the send is attempted.
                Logger.Verbose(
                    "Sending formatted outbound multiparty instant message '{0}' in multiparty '{1}' " +
                    "on UCMA call '{2}' in conversation '{3}' and conference session '{4}'.",
                    outboundMessage,
                    multipartyChatId,
                    instantMessagingCall,
                    instantMessagingCall.Conversation.Id,
                    instantMessagingCall.Conversation.ConferenceSession.ConferenceUri);
                
                // Send the instant message via the conversation flow in the instant
                // messaging call.
                await instantMessagingCall.Flow.SendMessageAsync(outboundMessage);
                
                // Create the message timestamp and identity that will be recorded into
                // the routed message instance.
                DateTimeOffset messageTimestamp = timestampProvider.GetDateTimeOffset();
                // The timestamp is taken after the send completes, so it records when the server
                // accepted the message rather than when sending began. The ordering ID is drawn
                // only on success, so failed sends consume no ordering values.
                InstantMessageId routedMessageId = new InstantMessageId(
                    messageTimestamp,
                    this.messageOrderingIdProvider.GetNextOrderingId(),
                    null,
                    0L);

                Logger.Verbose(
                    "Handling successful completion of sending of message in conversation '{0}' " +
                    "by returning generated message ID '{1}'.",
                    multipartyChatId,
                    routedMessageId);

                // The sender is resolved at completion time, so the local user identity must be
                // available by the time the send succeeds.
                CompleteWithResult(new Message(
                    routedMessageId,
                    localUserResolver.Dependency,
                    messageContent,
                    messageTimestamp));

            }
            catch (InvalidOperationException ex)
            {
                // The message could not be sent in the current flow state.

                CompleteWithException(
                    new InvalidOperationException(
                        "Could not send multiparty message in the current call state. See the inner exception for details.",
                        ex));

            }
            catch (WrappedFailureResponseException wrappedFailureResponseException)
            {
                // A sip error response was received while attempting to send the message

                Exception completionException;

                // A SIP failure response that signals a timeout is reported as a TimeoutException,
                // the same type used for a local operation timeout, so callers can handle both
                // kinds of timeout alike.
                if (!ErrorHelper.IsTimeoutResponse(wrappedFailureResponseException.SipResponseData))
                {
                    // The description and failure reason both come from the SIP response and its
                    // diagnostic information, so callers can tell failures apart without reading
                    // the inner exception.
                    completionException = new MessageSendException(
                        ErrorHelper.GetMessageSendErrorDescription(
                            wrappedFailureResponseException.SipResponseData,
                            wrappedFailureResponseException.DiagnosticInformation),
                            wrappedFailureResponseException,
                            ErrorHelper.GetMessageSendFailureReason(
                                wrappedFailureResponseException.SipResponseData,
                                wrappedFailureResponseException.DiagnosticInformation));

                }
                else
                {
                    // A timeout response was received while attempting to send the message.
                    
                    completionException = new System.TimeoutException(
                            "Could not send multiparty message as the operation to send the message on the flow timed out. " +
                            "See the inner exception for details.",
                            wrappedFailureResponseException);
                }

                // The exception is completed once, after the branch, so each failure response
                // produces exactly one completion.
                CompleteWithException(completionException);

            }
            catch (WrappedOperationTimeoutException ex)
            {
                // The message could not be sent within the allocated time.

                CompleteWithException(
                    new TimeoutException(
                        "Could not send multiparty message as the operation to send the message on the flow timed out. " +
                        "See the inner exception for details.",
                        ex));

            }
            catch (WrappedOperationFailureException ex)
            {
                // The message could not be sent due to an unspecified reason.

                CompleteWithException(
                    new MessageSendException(
                        ErrorHelper.GetMessageSendErrorDescription(ex.FailureReason),
                        ex,
                        MessageSendFailureReason.Unknown));

            }
            catch (WrappedRealTimeException ex)
            {
                // There was some other error sending the message.

                CompleteWithException(
                    new MessageSendException(
                        "Could not send multiparty message. See the inner exception for details.",
                        ex,
                        MessageSendFailureReason.Unknown));
            }
        }
    }
}
