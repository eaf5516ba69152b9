/*
 * Buffers the messages of one conversation that are waiting to be archived, in two lists: normal
 * messages and missed messages, each kept ordered by MessageTimestampComparer. A flag set by
 * SetNewMessagesAsMissed sends later AddMessage calls into the missed list.
 * SetAllMessagesAsNotMissed moves the missed list into the normal one and clears the flag.
 * FlushMessages hands out copies of both lists and empties them, and Revert puts given messages
 * back into the lists. Every change to the lists or the flag happens under StateLock, and the
 * buffered-messages performance counter goes up on add and revert and down by the flushed count.
 */
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Connectors.Ucma;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal abstract class AbstractConversationArchiverStateProvider :
        IConversationArchiverStateProvider
    {
        /// <summary>
        /// Its buffered-messages counter tracks how many messages sit in the two lists, so each
        /// add, revert and flush must adjust it by the same number it adds or removes.
        /// </summary>
        private readonly PerformanceCounterBundle counterBundle;
        /// <summary>
        /// When true, AddMessage files new messages as missed. It starts false and is read and
        /// written only under StateLock.
        /// </summary>
        private bool shouldTreatNewMessagesAsMissed;

        /// <summary>
        /// Guards both lists and the missed flag. Subclasses that touch Messages or MissedMessages
        /// should take this same lock.
        /// </summary>
        protected object StateLock { get; } = new object();

        protected AbstractConversationArchiverStateProvider(string conversationId, string localUserId, PerformanceCounterBundle counterBundle)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            AssertionHelper.NotNullOrEmpty(localUserId, "localUserId");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            // Both lists use the same comparer, so messages moved from one list to the other fall
            // into timestamp order without extra sorting.
            Messages = new SortedList<IMessage>(MessageTimestampComparer.Instance);
            MissedMessages = new SortedList<IMessage>(MessageTimestampComparer.Instance);
            shouldTreatNewMessagesAsMissed = false;
            ConversationId = conversationId;
            LocalUserId = localUserId;
            this.counterBundle = counterBundle;
        }

        public string LocalUserId { get; }

        public string ConversationId { get; }

        public string LastArchivedItemId { get; set; }

        protected IList<IMessage> Messages { get; }

        protected IList<IMessage> MissedMessages { get; }

        /// <summary>
        /// Changes only where later messages go. Messages already in the normal list stay there.
        /// </summary>
        public void SetNewMessagesAsMissed()
        {
            lock (StateLock)
            {
                Logger.Verbose("Setting all future archivable messages in conversation '{0}' as missed.", ConversationId);
                shouldTreatNewMessagesAsMissed = true;
            }
        }

        public void SetAllMessagesAsNotMissed()
        {
            lock (StateLock)
            {
                // The logged total is taken before the merge, so it already counts the missed
                // messages about to move.
                Logger.Verbose("Setting all messages (and future messages) as not missed in conversation '{0}'. There will be '{1}' messages and no missed messages waiting to be archived.", ConversationId, Messages.Count + MissedMessages.Count);
                foreach (IMessage missedMessage in MissedMessages)
                {
                    Messages.Add(missedMessage);
                }
                // Clearing must follow the copy loop; otherwise the moved messages would be lost,
                // or would be held in both lists at once.
                MissedMessages.Clear();
                shouldTreatNewMessagesAsMissed = false;
            }
        }

        /// <summary>
        /// The message is filed under the lock, but the counter is raised after the lock is
        /// released.
        /// </summary>
        public void AddMessage(IMessage message)
        {
            AssertionHelper.NotNull(message, "message");
            lock (StateLock)
            {
                if (shouldTreatNewMessagesAsMissed)
                {
                    Logger.Verbose("Adding new message in conversation '{0}' to be archived as a missed message as new messages should be treated as missed. There will be '{1}' messages and '{2}' missed messages waiting to be archived.", ConversationId, Messages.Count, MissedMessages.Count + 1);
                    MissedMessages.Add(message);
                }
                else
                {
                    Logger.Verbose("Adding new message in conversation '{0}' to be archived as not missed as new messages should be treated as seen. There will be '{1}' messages and '{2}' missed messages waiting to be archived.", ConversationId, Messages.Count + 1, MissedMessages.Count);
                    Messages.Add(message);
                }
            }
            counterBundle.ConversationHistoryMessagesBufferedCounter.Increment();
        }

        /// <summary>
        /// Takes messages back into the buffers, normally those from an earlier FlushMessages. The
        /// counter is raised by the combined count of both sequences once the lock is released.
        /// </summary>
        public void Revert(IEnumerable<IMessage> messagesToRevert, IEnumerable<IMessage> missedMessagesToRevert)
        {
            AssertionHelper.NotNull(messagesToRevert, "messagesToRevert");
            AssertionHelper.NotNull(missedMessagesToRevert, "missedMessagesToRevert");
            int messageRevertCount = 0;

            lock (StateLock)
            {
                // Reverted missed messages become normal messages unless new messages are being
                // treated as missed and the normal list is empty. Example: with the flag set and
                // two normal messages buffered, they go to Messages; with the flag set and no
                // normal messages, they go back to MissedMessages.
                bool treatMissedMessagesAsNotMissed = !shouldTreatNewMessagesAsMissed || Messages.Any();
                IList<IMessage> replacementMissedMessages = treatMissedMessagesAsNotMissed ? Messages : MissedMessages;
                // Both sequences are materialised once, so the counts in the log and the counter
                // match the items actually added.
                var messagesToRevertList = messagesToRevert.ToList();
                var missedMessagesToRevertList = missedMessagesToRevert.ToList();
                Logger.Verbose("Reverting '{0}' archived missed messages as {1} and '{2}' not missed messages in conversation '{3}'. There will be '{4}' messages and '{5}' missed messages waiting to be archived.", missedMessagesToRevertList.Count, treatMissedMessagesAsNotMissed ? "not missed" : "missed", messagesToRevertList.Count, ConversationId, (Messages.Count + messagesToRevertList.Count) + (treatMissedMessagesAsNotMissed ? missedMessagesToRevertList.Count : 0), MissedMessages.Count + (treatMissedMessagesAsNotMissed ? 0 : missedMessagesToRevertList.Count));

                foreach (IMessage missedMessageToRevert in missedMessagesToRevertList)
                {
                    replacementMissedMessages.Add(missedMessageToRevert);
                }
                // Reverted normal messages always return to the normal list, whatever the flag
                // says.
                foreach (IMessage messageToRevert in messagesToRevertList)
                {
                    Messages.Add(messageToRevert);
                }
                messageRevertCount = missedMessagesToRevertList.Count + messagesToRevertList.Count;
            }
            counterBundle.ConversationHistoryMessagesBufferedCounter.Increment(messageRevertCount);
        }

        /// <summary>
        /// Returns snapshot lists and empties the buffers in the same lock, so a message added
        /// concurrently lands either in this result or in the next flush, never in both.
        /// </summary>
        public ArchivableMessages FlushMessages()
        {
            lock (StateLock)
            {
                Logger.Verbose("Flushing archivable messages in conversation '{0}' with '{1}' messages and '{2}' missed messages.", ConversationId, Messages.Count, MissedMessages.Count);
                List<IMessage> messages = Messages.ToList();
                List<IMessage> missedMessages = MissedMessages.ToList();
                Messages.Clear();
                MissedMessages.Clear();
                // The counter is lowered by the number flushed. Example: 3 normal and 2 missed
                // messages lower it by 5.
                counterBundle.ConversationHistoryMessagesBufferedCounter.Decrement(messages.Count + missedMessages.Count);
                return new ArchivableMessages(messages, missedMessages);
            }
        }
    }
}
