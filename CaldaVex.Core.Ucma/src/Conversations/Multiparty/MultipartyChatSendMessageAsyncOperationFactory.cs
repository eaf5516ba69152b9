using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides an asynchronous operation factory that facilitates the creation of asynchronous 
    /// operations encapsulating the sending of multiparty messages via the underlying UCMA platform.
    /// </summary>
    internal sealed class MultipartyChatSendMessageAsyncOperationFactory    :
        IMultipartyChatSendMessageAsyncOperationFactory
    {
        /// <summary>
        /// The ordering ID provider is not held here, because it is passed with each request; only
        /// the dependencies shared by every send live on the factory.
        /// </summary>
        private readonly IMessageFormatter<IMessageContent, IWrappedOutboundInstantMessage> outboundMessageFormatter;
        private readonly ITimestampProvider timestampProvider;
        private readonly IDependencyResolver<string> localUserResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatSendMessageAsyncOperationFactory" /> class.
        /// </summary>
        /// <param name="timestampProvider">A utility through which current timestamps may be obtained.</param>
        /// <param name="outboundMessageFormatter">
        /// An <see cref="IWrappedOutboundInstantMessage"/> formatter that can format message structures created 
        /// according to the abstract multiparty chat message model into the concrete outbound instant message
        /// structures required by the underlying UCMA platform.
        /// </param>
        /// <param name="localUserResolver">A utility through which the local user identity may be obtained.</param>
        public MultipartyChatSendMessageAsyncOperationFactory(
            ITimestampProvider timestampProvider,
            IMessageFormatter<IMessageContent, IWrappedOutboundInstantMessage> outboundMessageFormatter,
            IDependencyResolver<string> localUserResolver)
        {
            // These checks run once at construction, so a factory that builds successfully always
            // has valid shared dependencies.
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(outboundMessageFormatter, "outboundMessageFormatter");
            AssertionHelper.NotNull(localUserResolver, "localUserResolver");

            this.outboundMessageFormatter = outboundMessageFormatter;
            this.timestampProvider = timestampProvider;
            this.localUserResolver = localUserResolver;
        }

        /// <summary>
        /// Created a message sending asynchronous operation for the provided instant messaging call and message content.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat that will be message.</param>
        /// <param name="call">The instant messaging call in which to send the message.</param>
        /// <param name="messageContent">The content of the message to send.</param>
        /// <param name="messageOrderingIdProvider">A utility through which unique message ordering identities may be obtained.</param>
        /// <returns>
        /// An asynchronous operation that encapsulates the work of sending the message via the provided
        /// instant messaging <paramref name="call" />.
        /// </returns>
        public IAsyncOperation<IMessage> CreateSendMessageAsyncOperation(
            string multipartyChatId,
            IWrappedInstantMessagingCall call,
            IMessageContent messageContent,
            IOrderingIdProvider messageOrderingIdProvider)
        {
            // The per-request arguments are checked here and then again by the operation's
            // constructor, so misuse is reported at the call site of the factory.
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(call, "call");
            AssertionHelper.NotNull(messageContent, "messageContent");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");

            // A new operation is built for every call, so operations never share mutable state
            // apart from the injected providers.
            return new MultipartyChatSendMessageAsyncOperation(
                messageContent,
                multipartyChatId,
                outboundMessageFormatter,
                call,
                timestampProvider,
                messageOrderingIdProvider,
                localUserResolver);
        }
    }
}
