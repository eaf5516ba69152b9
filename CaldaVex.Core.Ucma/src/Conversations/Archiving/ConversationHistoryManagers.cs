using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors.Ucma;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// This class represents a conversation history manager for a multiparty conversation.
    /// </summary>
    internal sealed class MultipartyConversationHistoryManager
        : AbstractConversationHistoryManager<IMultipartyConversationArchiver>, IMultipartyConversationHistoryManager
    {
        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="conversationArchiver">The conversation archiver.</param>
        /// <param name="conversationArchiverTrashCan">The conversation archiver trash can.</param>
        /// <param name="conversationId">The conversation identifier.</param>
        /// <param name="counterBundle">The counter bundle to record performance metrics.</param>
        public MultipartyConversationHistoryManager(
            IMultipartyConversationArchiver conversationArchiver,
            IConversationArchiverTrashCan conversationArchiverTrashCan,
            string conversationId,
            PerformanceCounterBundle counterBundle)
            : base(conversationArchiver, conversationArchiverTrashCan, conversationId, counterBundle)
        {
        }

        /// <summary>
        /// Adds or updates the specified participant.
        /// </summary>
        /// <param name="participantId">The participant identifier.</param>
        /// <param name="participantDisplayName">The display name of the participant to add or update.</param>
        public void AddOrUpdateParticipant(string participantId, string participantDisplayName)
        {
            // A participant id is required, while the display name may be empty; the state keeps
            // any earlier name in that case.
            AssertionHelper.NotNullOrEmpty(participantId, nameof(participantId));
            ConversationArchiver.AddOrUpdateParticipant(participantId, participantDisplayName);
        }

        /// <summary>
        /// Updates the conversation properties.
        /// </summary>
        /// <param name="conferenceUri">The conference Uri.</param>
        /// <param name="subject">The conversation subject.</param>
        public void UpdateConversationProperties(string conferenceUri, string subject)
        {
            ConversationArchiver.UpdateConversationProperties(conferenceUri, subject);
        }
    }

    /// <summary>
    /// This class represents a conversation history manager for a private conversation.
    /// </summary>
    internal sealed class PrivateConversationHistoryManager
        : AbstractConversationHistoryManager<IPrivateConversationArchiver>, IPrivateConversationHistoryManager
    {
        /// <summary> The private conversation history loader. </summary>
        private readonly IPrivateConversationHistoryLoader privateConversationHistoryLoader;
        /// <summary> The private conversation history loader for missed conversations. </summary>
        private readonly IPrivateConversationHistoryLoader missedConversationHistoryLoader;
        /// <summary> The operation monitor. </summary>
        private readonly IOperationMonitor conversationHistoryLoadingOperationMonitor;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="conversationArchiver">The conversation archiver.</param>
        /// <param name="privateConversationHistoryLoader">The private conversation history loader.</param>
        /// <param name="missedConversationHistoryLoader">
        /// The loader for conversation messages that haven't been delivered due to a missed message grace period.
        /// </param>
        /// <param name="conversationArchiverTrashCan">The conversation archiver trash can.</param>
        /// <param name="conversationId">The conversation identifier.</param>
        /// <param name="counterBundle">The counter bundle to record performance metrics.</param>
        /// <param name="conversationHistoryLoadingOperationMonitor">
        /// The conversation history loading operation monitor to record performance statistics.
        /// </param>
        public PrivateConversationHistoryManager(
            IPrivateConversationArchiver conversationArchiver,
            IPrivateConversationHistoryLoader privateConversationHistoryLoader,
            IPrivateConversationHistoryLoader missedConversationHistoryLoader,
            IConversationArchiverTrashCan conversationArchiverTrashCan,
            string conversationId,
            PerformanceCounterBundle counterBundle,
            IOperationMonitor conversationHistoryLoadingOperationMonitor)
            : base(conversationArchiver, conversationArchiverTrashCan, conversationId, counterBundle)
        {
            AssertionHelper.NotNull(privateConversationHistoryLoader, nameof(privateConversationHistoryLoader));
            AssertionHelper.NotNull(privateConversationHistoryLoader, nameof(privateConversationHistoryLoader));
            AssertionHelper.NotNull(
                conversationHistoryLoadingOperationMonitor, nameof(conversationHistoryLoadingOperationMonitor));

            this.privateConversationHistoryLoader = privateConversationHistoryLoader;
            this.missedConversationHistoryLoader = missedConversationHistoryLoader;
            this.conversationHistoryLoadingOperationMonitor = conversationHistoryLoadingOperationMonitor;
        }

        /// <summary>
        /// Gets the recent conversation history for the specified conversation.
        /// </summary>
        /// <param name="messageCount">The message count.</param>
        /// <returns>
        /// The recent messages of the conversation ordered by message timestamp ascending.
        /// </returns>
        public async Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(int messageCount)
        {
            // A count of zero or less is rejected because the result list is capped at this size.
            AssertionHelper.InRange(1, Int32.MaxValue, messageCount, nameof(messageCount));
            AssertNotDisposed($"{nameof(GetRecentConversationHistoryAsync)}");

            Logger.Verbose(
                "Getting recent {0} history messages for conversation '{1}' by first " +
                "flushing outstanding local messages on orphaned conversations.",
                messageCount, ConversationId);
            // Pending flushes from binned archivers for this conversation must finish first;
            // otherwise their messages would be neither stored nor local and would be missing from
            // the result.
            await ConversationArchiverTrashCan.EmptyAsync(ConversationId);

            Logger.Verbose(
                "Continuing to get recent {0} history messages for conversation '{1}' " +
                "after flushing outstanding orphaned conversations by getting unarchived local messages.",
                messageCount, ConversationId);
            // Duplicates are found by IMessage equality, so the same message from two sources is
            // kept only once.
            var visitedMessageItems = new HashSet<IMessage>();
            var unarchivedMessages = await ConversationArchiver.GetUnarchivedMessagesAsync();

            Logger.Verbose(
                "Continuing to get recent {0} history messages for conversation '{1}' " +
                "after getting {2} local unarchived messages by loading archived " +
                "messages.",
                messageCount, ConversationId, unarchivedMessages.Count());
            // Both the stored and the missed loads ask for messageCount messages each; the merge
            // below trims the surplus.
            var archivedMessages = await conversationHistoryLoadingOperationMonitor
                .ExecuteAsync(async count => await privateConversationHistoryLoader.GetRecentConversationHistoryAsync(count),
                    messageCount);

            Logger.Verbose(
                "Continuing to get recent {0} history messages for conversation '{1}' " +
                "after loading {2} archived messages by loading missed messages.",
                messageCount, ConversationId, archivedMessages.Count());
            var missedMessages = await conversationHistoryLoadingOperationMonitor
                .ExecuteAsync(async count => await missedConversationHistoryLoader.GetRecentConversationHistoryAsync(count),
                    messageCount);

            Logger.Verbose(
                "Continuing to get recent {0} history messages for conversation '{1}' " +
                "by merging {2} loaded archived messages with " +
                "{3} local unarchived messages and {4} " +
                "loaded missed messages.",
                messageCount, ConversationId, archivedMessages.Count(), unarchivedMessages.Count(),
                missedMessages.Count());
            // The sources are read in this order, so when duplicates occur the copy from the
            // stored history wins.
            var conversationHistory = archivedMessages.Concat(unarchivedMessages).Concat(missedMessages);

            // Return only the specified maximum number of messages ordered by timestamp asc
            var messages = new LimitedList<IMessage>(
                new SortedList<IMessage>(MessageTimestampComparer.Instance), messageCount, TrimStartingPoint.Start);
            // The limited list trims from its start, which drops the oldest messages. For example,
            // with messageCount 3 and timestamps 1, 2, 4 and 5, the result is 2, 4 and 5.
            foreach (var recentMessage in conversationHistory)
            {
                if (!visitedMessageItems.Contains(recentMessage))
                {
                    messages.Add(recentMessage);
                    visitedMessageItems.Add(recentMessage);
                }
            }

            Logger.Verbose(
                "Finished getting recent {0} history messages for conversation '{1}' " +
                "by returning {2} messages with oldest message " +
                "'{3}' and newest message " +
                "'{4}'.",
                messageCount, ConversationId, messages.Count,
                messages.FirstOrDefault()?.Timestamp.ToString() ?? "<none>",
                messages.LastOrDefault()?.Timestamp.ToString() ?? "<none>");
            return messages;
        }
    }
}
