/*
 * Loads the most recent messages of a conversation from history stored through Exchange and
 * returns them as conversation messages, oldest first. GetRecentConversationHistoryAsync
 * initialises the Exchange coordinator, runs the paging loop in
 * LoadArchivedConversationMessagesAsync, converts what it finds, and wraps known failures in
 * GetChatHistoryException. Subclasses supply the item search through
 * FindConversationHistoryItemsAsync, which receives an offset, a page size and a start date 42
 * days back. TryGetMessages reads each found item's XML into ArchivedMessage values. The loop
 * keeps a newest-first list sized by the requested count and drops duplicates. It restarts when
 * the item list shifts between pages and stops once an item holds only messages older than
 * everything kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal abstract class AbstractConversationHistoryLoader :
        IPrivateConversationHistoryLoader
    {
        /// <summary>
        /// Each search asks for one more id than this, so six ids per request.
        /// </summary>
        private const int SearchBatchSize = 5;
        /// <summary>
        /// Bounds how far back the search reaches. The start date is computed once per load, as now
        /// minus this span.
        /// </summary>
        private static readonly TimeSpan MaximumHistoryRetrievalDateTimeSpan = TimeSpan.FromDays(42);

        private readonly string description;
        private readonly IConversationItemXmlRecentConversationReader conversationItemXmlReader;
        private readonly IArchivedMessageConverter archivedMessageConverter;
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Implemented by subclasses. It must return item ids for the page starting at the given
        /// offset, a total count, and whether more items follow that page.
        /// </summary>
        protected abstract Task<FindConversationItemsResult> FindConversationHistoryItemsAsync(int conversationItemsOffset, int pageSize, DateTimeOffset sinceDateTime);

        protected AbstractConversationHistoryLoader(IExchangeServicesCoordinator exchangeServicesCoordinator, string remoteUserId, IConversationItemXmlRecentConversationReader conversationItemXmlReader, IArchivedMessageConverter archivedMessageConverter, ITimestampProvider timestampProvider, string description)
        {
            AssertionHelper.NotNull(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");
            AssertionHelper.NotNull(conversationItemXmlReader, "conversationItemXmlReader");
            AssertionHelper.NotNull(archivedMessageConverter, "archivedMessageConverter");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(description, "description");
            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            RemoteUserId = remoteUserId;
            this.conversationItemXmlReader = conversationItemXmlReader;
            this.archivedMessageConverter = archivedMessageConverter;
            this.timestampProvider = timestampProvider;
            this.description = description;
        }

        protected string RemoteUserId { get; }

        /// <summary>
        /// The count must be at least 1. Exceptions of the four caught types raised while loading
        /// are rethrown as GetChatHistoryException with the original as inner exception. Only the
        /// out-of-range case is reported as IllegalArgumentError; the rest are
        /// RequestProcessingError.
        /// </summary>
        public async Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(int messageCount)
        {
            AssertionHelper.InRange(1, int.MaxValue, messageCount, "messageCount");
            try
            {
                await exchangeServicesCoordinator.InitializeAsync();
                Logger.Verbose("Continuing to get recent {0} in conversation '{1}' by loading {2} archived conversation messages.", description, RemoteUserId, messageCount);
                IEnumerable<ArchivedMessage> archivedMessages = await LoadArchivedConversationMessagesAsync(messageCount);
                Logger.Verbose("Completing operation to get '{0}' recent {1} messages in conversation '{2}' by converting and filtering '{3}' loaded archived messages.", messageCount, description, RemoteUserId, archivedMessages.Count());
                return ConvertArchivedConversationMessages(archivedMessages);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                throw new GetChatHistoryException("Unable to fetch recent " + description + " as the given message count is invalid. See the inner exception for details.", exception, GetChatHistoryFailureReason.IllegalArgumentError);
            }
            catch (ExchangeRequestException exception)
            {
                throw new GetChatHistoryException("Unable to fetch recent " + description + " as an operation on the Exchange services failed. See the inner exception for details.", exception, GetChatHistoryFailureReason.RequestProcessingError);
            }
            catch (InvalidOperationException exception)
            {
                throw new GetChatHistoryException("Unable to fetch recent " + description + " as the loader is not in a valid state. See the inner exception for details.", exception, GetChatHistoryFailureReason.RequestProcessingError);
            }
            catch (ExchangeServicesProvisionException exception)
            {
                throw new GetChatHistoryException("Unable to fetch recent " + description + " as the Exchange services are unavailable. See the inner exception for details.", exception, GetChatHistoryFailureReason.RequestProcessingError);
            }
        }

        /// <summary>
        /// The list orders messages newest first through ArchivedMessageComparer and is given the
        /// requested count as its size, with TrimStartingPoint.End.
        /// </summary>
        private static LimitedList<ArchivedMessage> SetUpLimitedSortedList(int size)
        {
            var sortedList = new SortedList<ArchivedMessage>(new ArchivedMessageComparer());
            return new LimitedList<ArchivedMessage>(sortedList, size, TrimStartingPoint.End);
        }

        private IEnumerable<IMessage> ConvertArchivedConversationMessages(IEnumerable<ArchivedMessage> archivedMessages)
        {
            AssertionHelper.NotNull(archivedMessages, "archivedMessages");

            // The current time is read once, so every message in one call is clamped against the
            // same upper bound.
            DateTimeOffset maximumTimestamp = timestampProvider.GetDateTimeOffset();

            // A null result from the converter marks a message that could not be formatted, and
            // that message is left out. The result is a materialised list.
            return archivedMessages
                .Select(archivedMessage => archivedMessageConverter.Convert(archivedMessage, maximumTimestamp))
                .Where(maybeNull => maybeNull != null)
                .Reverse() // We want messages in the order they were sent, not the order they were recorded.
                .ToList();
        }

        private async Task<IEnumerable<ArchivedMessage>> LoadArchivedConversationMessagesAsync(int messageCount)
        {
            // Tracks which messages are already kept, using ArchivedMessage equality, so a message
            // read from two items is added only once.
            var messagesOfInterest = new HashSet<ArchivedMessage>();
            LimitedList<ArchivedMessage> conversationHistory = SetUpLimitedSortedList(messageCount);
            DateTimeOffset sinceDateTime = timestampProvider.GetDateTimeOffset().Subtract(MaximumHistoryRetrievalDateTimeSpan);
            bool moreHistoryAvailable = true;
            int conversationItemsOffset = 0;
            // Holds the id of the extra, sixth item from the last page. The next page, starting
            // five items later, is expected to begin with that same id.
            string anchorItemId = null;
            // One provider serves the whole load, so messages read from different items get
            // distinct ordering ids for comparer tie-breaks.
            var absoluteOrderingIdProvider = new OrderingIdProvider();

            while (moreHistoryAvailable)
            {
                FindConversationItemsResult searchResult = await FindConversationHistoryItemsAsync(conversationItemsOffset, SearchBatchSize + 1, sinceDateTime);
                int totalItemCount = searchResult.TotalItemsFound;
                // An empty search ends the load with whatever has been collected so far.
                if (totalItemCount == 0)
                {
                    return conversationHistory;
                }

                List<string> newPage = searchResult.ItemIds.ToList();
                // Extra item is used to check if more is available.
                string firstNewItemId = newPage.FirstOrDefault();

                // A mismatch means the item list changed between requests, so everything gathered
                // is discarded and paging restarts from offset 0. Example: the first page returns
                // a to f, so the anchor is f and the offset becomes 5. If the next page starts
                // with g instead of f, the loop starts over.
                if (anchorItemId != null && !string.Equals(firstNewItemId, anchorItemId, StringComparison.Ordinal))
                {
                    messagesOfInterest.Clear();
                    conversationHistory.Clear();
                    conversationItemsOffset = 0;
                    anchorItemId = null;
                    continue;
                }

                anchorItemId = newPage.LastOrDefault();
                moreHistoryAvailable = searchResult.AreMoreItemsAvailable;
                // The offset advances by at most five, so the extra item is fetched again as the
                // first id of the next page.
                conversationItemsOffset += Math.Min(newPage.Count, SearchBatchSize);
                if (moreHistoryAvailable)
                {
                    // The extra item is processed only on the last page, when no more items
                    // follow.
                    newPage = newPage.Take(SearchBatchSize).ToList();
                }

                List<ConversationHistoryItem> conversationItems = (await exchangeServicesCoordinator.GetConversationHistoryItemsAsync(newPage)).ToList();
                foreach (ConversationHistoryItem conversationItem in conversationItems)
                {
                    IEnumerable<ArchivedMessage> messages = TryGetMessages(conversationItem, absoluteOrderingIdProvider);

                    bool anyMessagesNewEnough = false;
                    foreach (var message in messages)
                    {
                        // The list is full, and the message is older than the oldest kept one (the
                        // last, since the order is newest first), so the rest of this item's
                        // messages are skipped.
                        if (conversationHistory.Count == conversationHistory.Limit && message.Timestamp < conversationHistory.Last().Timestamp)
                        {
                            break;
                        }
                        anyMessagesNewEnough = true;
                        if (!messagesOfInterest.Contains(message))
                        {
                            conversationHistory.Add(message);
                            messagesOfInterest.Add(message);
                        }
                    }

                    // An item that yielded messages, none of them new enough, ends the whole load.
                    // An item with no messages, such as one whose XML failed to parse, does not.
                    if (!anyMessagesNewEnough && messages.Any())
                    {
                        return conversationHistory;
                    }
                }
            }

            return conversationHistory;
        }

        /// <summary>
        /// Parse failures that surface as ArgumentException are logged with the item id and yield
        /// an empty sequence, so one bad item does not stop the load.
        /// </summary>
        private IEnumerable<ArchivedMessage> TryGetMessages(ConversationHistoryItem conversationItem, OrderingIdProvider messageOrderingIdProvider)
        {
            AssertionHelper.NotNull(conversationItem, "conversationItem");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
            try
            {
                return conversationItemXmlReader.ReadMessages(conversationItem.ConversationXml, messageOrderingIdProvider);
            }
            catch (ArgumentException exception)
            {
                Logger.Warn("An error was encountered while parsing XML conversation messages for conversation item with ID '{0}'.", exception, conversationItem.Id);
            }
            return Enumerable.Empty<ArchivedMessage>();
        }
    }
}
