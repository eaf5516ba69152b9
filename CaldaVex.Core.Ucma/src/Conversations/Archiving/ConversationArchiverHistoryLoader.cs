using System;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// This class represents the concrete history loader for private conversations.
    /// </summary>
    internal sealed class PrivateConversationHistoryLoader : AbstractConversationHistoryLoader
    {
        /// <summary> The Exchange services coordinator. </summary>
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        /// <summary> The counter bundle. </summary>
        private readonly PerformanceCounterBundle counterBundle;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="exchangeServicesCoordinator">The Exchange services coordinator manager.</param>
        /// <param name="remoteUserId">The identifier of the remote user.</param>
        /// <param name="conversationItemXmlReader">The email XML formatter.</param>
        /// <param name="archivedMessageConverter">The archived message converter.</param>
        /// <param name="timestampProvider">The timestamp provider.</param>
        /// <param name="counterBundle">The counter bundle to record performance metrics.</param>
        public PrivateConversationHistoryLoader(
            IExchangeServicesCoordinator exchangeServicesCoordinator,
            string remoteUserId,
            IConversationItemXmlRecentConversationReader conversationItemXmlReader,
            IArchivedMessageConverter archivedMessageConverter,
            ITimestampProvider timestampProvider,
            PerformanceCounterBundle counterBundle)
            : base(
                exchangeServicesCoordinator, remoteUserId, conversationItemXmlReader, archivedMessageConverter,
                timestampProvider, description: "conversation history")
        {
            // The base class also receives the coordinator; it is checked again here because this
            // class keeps its own reference.
            AssertionHelper.NotNull(exchangeServicesCoordinator, nameof(exchangeServicesCoordinator));
            AssertionHelper.NotNull(counterBundle, nameof(counterBundle));

            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.counterBundle = counterBundle;
        }

        /// <summary>
        /// This asynchronous method finds conversation items in the remote user's mailbox.
        /// </summary>
        /// <param name="conversationItemsOffset">The results offset.</param>
        /// <param name="pageSize">The result page size.</param>
        /// <param name="sinceDateTime">The date and time to get items from.</param>
        /// <returns>A task with the found conversation items.</returns>
        protected override async Task<FindConversationItemsResult> FindConversationHistoryItemsAsync(
            int conversationItemsOffset, int pageSize, DateTimeOffset sinceDateTime)
        {
            // The counter goes up before the search, so failed searches are counted too.
            counterBundle.ConversationHistoryItemSearchesCounter.Increment();
            // The search is scoped to the remote user's mailbox and starts at the given offset,
            // which allows paging.
            return await exchangeServicesCoordinator.FindConversationHistoryItemsAsync(
                RemoteUserId, conversationItemsOffset, pageSize, sinceDateTime);
        }
    }

    /// <summary>
    /// This class acts as a factory for conversation history loaders for a private conversation.
    /// </summary>
    internal sealed class PrivateConversationHistoryLoaderFactory : IPrivateConversationHistoryLoaderFactory
    {
        /// <summary> The Exchange services coordinator. </summary>
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        /// <summary> The archived message formatter strategy. </summary>
        private readonly IMessageFormatterStrategy<string, IMessageContent> messageFormatterStrategy;
        /// <summary> The timestamp provider. </summary>
        private readonly ITimestampProvider timestampProvider;
        /// <summary> The reader. </summary>
        private readonly IConversationItemXmlRecentConversationReader reader;
        /// <summary> The performance counter bundle. </summary>
        private readonly PerformanceCounterBundle performanceCounterBundle;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="exchangeServicesCoordinator">The Exchange services coordinator manager.</param>
        /// <param name="messageFormatterStrategy">The archived messages formatter strategy.</param>
        /// <param name="reader">The conversation item XML reader.</param>
        /// <param name="timestampProvider">The timestamp provider.</param>
        /// <param name="counterBundle">The counter bundle to record performance metrics.</param>
        public PrivateConversationHistoryLoaderFactory(
            IExchangeServicesCoordinator exchangeServicesCoordinator,
            IMessageFormatterStrategy<string, IMessageContent> messageFormatterStrategy,
            IConversationItemXmlRecentConversationReader reader,
            ITimestampProvider timestampProvider,
            PerformanceCounterBundle counterBundle)
        {
            AssertionHelper.NotNull(exchangeServicesCoordinator, nameof(exchangeServicesCoordinator));
            AssertionHelper.NotNull(messageFormatterStrategy, nameof(messageFormatterStrategy));
            AssertionHelper.NotNull(reader, nameof(reader));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));
            AssertionHelper.NotNull(counterBundle, nameof(counterBundle));

            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.messageFormatterStrategy = messageFormatterStrategy;
            this.reader = reader;
            this.timestampProvider = timestampProvider;
            this.performanceCounterBundle = counterBundle;
        }

        /// <summary>
        /// Creates a private conversation history loader for the specified remote user.
        /// </summary>
        /// <param name="remoteUserId">The remote user identifier.</param>
        /// <returns>The private conversation history loader for the specified remote user.</returns>
        public IPrivateConversationHistoryLoader CreatePrivateConversationHistoryLoader(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));

            // Each loader gets its own converter and ordering id provider, so ordering ids are
            // never shared between loaders.
            var archivedMessageConverter = new ArchivedMessageToConversationMessageConverter(
                messageFormatterStrategy, new OrderingIdProvider(), new MessageContentAlertifier());

            return new PrivateConversationHistoryLoader(
                exchangeServicesCoordinator,
                remoteUserId, reader, archivedMessageConverter, timestampProvider, performanceCounterBundle);
        }

        /// <summary>
        /// Creates a missed conversation history loader for the specified remote user.
        /// </summary>
        /// <param name="remoteUserId">The remote user identifier.</param>
        /// <returns>The missed conversation history loader for the specified remote user.</returns>
        public IPrivateConversationHistoryLoader CreateMissedConversationHistoryLoader(string remoteUserId)
        {
            // This has the same rule as the history loader: an empty id is rejected before any
            // mailbox search is set up.
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));

            var archivedMessageConverter = new ArchivedMessageToConversationMessageConverter(
                messageFormatterStrategy, new OrderingIdProvider(), new MessageContentAlertifier());

            // This uses the same dependencies as the history loader but a different loader type
            // that reads missed messages.
            return new PrivateMissedConversationsLoader(
                exchangeServicesCoordinator,
                remoteUserId, reader, archivedMessageConverter, timestampProvider, performanceCounterBundle);
        }
    }
}
