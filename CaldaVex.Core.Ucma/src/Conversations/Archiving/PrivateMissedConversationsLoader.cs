/*
 * Provides the missed-conversations variant of the conversation history loader. The base class
 * receives the coordinator, remote user ID, XML reader, message converter and timestamp provider,
 * plus the label "missed conversations". This class overrides only the item lookup. Each lookup
 * ensures the missed-conversations folder exists, counts the search, and asks the Exchange
 * coordinator for the remote user's missed items.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
    using CaldaVex.Core.Infrastructure.Exchange.Runtime;

    /// <summary>
    ///     Represents a history loader to load missed conversations for a private conversation.
    /// </summary>
    internal sealed class PrivateMissedConversationsLoader : AbstractConversationHistoryLoader
    {
        /// <summary>
        /// The coordinator is also given to the base class; this field keeps it for the folder
        /// check and the missed-item query.
        /// </summary>
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        private readonly PerformanceCounterBundle counterBundle;

        public PrivateMissedConversationsLoader(
            IExchangeServicesCoordinator exchangeServicesCoordinator,
            string remoteUserId,
            IConversationItemXmlRecentConversationReader conversationItemXmlReader,
            IArchivedMessageConverter archivedMessageConverter,
            ITimestampProvider timestampProvider,
            PerformanceCounterBundle counterBundle)
            : base(
                exchangeServicesCoordinator,
                remoteUserId,
                conversationItemXmlReader,
                archivedMessageConverter,
                timestampProvider,
                "missed conversations")
        {
            AssertionHelper.NotNull(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            AssertionHelper.NotNull(counterBundle, "counterBundle");

            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.counterBundle = counterBundle;
        }

        /// <inheritdoc/>
        protected override async Task<FindConversationItemsResult> FindConversationHistoryItemsAsync(
            int conversationItemsOffset,
            int pageSize, 
            DateTimeOffset sinceDateTime)
        {
            // The folder check is awaited before every page lookup. The search counter is
            // incremented only after that check completes without throwing.
            await this.exchangeServicesCoordinator.EnsureMissedConversationsFolderExistsAsync();
            this.counterBundle.ConversationHistoryItemSearchesCounter.Increment();

            // Offset, page size and the since-time pass through unchanged; RemoteUserId comes from
            // the base class.
            return
                await this.exchangeServicesCoordinator.FindMissedConversationItemsAsync(
                    this.RemoteUserId,
                    conversationItemsOffset,
                    pageSize,
                    sinceDateTime);
        }
    }
}
