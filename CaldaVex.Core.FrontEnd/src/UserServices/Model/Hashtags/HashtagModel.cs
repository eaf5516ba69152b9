/*
 * Keeps, for one conversation, a count and a latest-seen time for each hashtag by listening to a
 * messages model's change events. Each event is first checked against this conversation's id; the
 * added and then the removed messages are parsed into hashtag names and folded into one net change
 * per name. Added messages raise the count and move the time forward, while removed ones only
 * lower the count. The net changes are merged into HashtagsByName, dropping names whose count
 * falls to zero or below, and the resulting updates and removals go out together in at most one
 * HashtagsChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    /// <summary>
    /// Keeps track of hashtags in a conversation by processing add/remove events
    /// for messages within the conversation.
    /// </summary>
    internal sealed class HashtagModel : IHashtagModel
    {
        #region Instance Fields

        /// <summary>
        /// Source of the MessagesChanged events that drive every change here; the subscription made
        /// in the constructor is removed in Dispose.
        /// </summary>
        private readonly IConversationMessagesModel conversationsModel;
        private readonly IHashtagInspector hashtagInspector;

        #endregion

        #region Construction

        public HashtagModel(string conversationId, IConversationMessagesModel conversationsModel, IHashtagInspector hashtagInspector)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(conversationsModel, "conversationsModel");
            AssertionHelper.NotNull(hashtagInspector, "hashtagInspector");

            ConversationId = conversationId;
            // Names that differ only in letter case share one entry, matching the case-insensitive
            // accumulator and update dictionaries built below.
            HashtagsByName = new Dictionary<string, Hashtag>(StringComparer.OrdinalIgnoreCase);

            this.conversationsModel = conversationsModel;
            this.hashtagInspector = hashtagInspector;

            // Hook in any present and future messages...
            this.conversationsModel.MessagesChanged += OnMessagesChanged;
        }

        #endregion

        #region IHashtagModel Members

        /// <summary>
        /// Raised at most once per handled MessagesChanged event, and only when some count or time
        /// changed or some hashtag was removed.
        /// </summary>
        public event EventHandler<HashtagsChangedEventArgs> HashtagsChanged;

        public IDictionary<string, Hashtag> HashtagsByName { get; }

        public string ConversationId { get; }

        /// <summary>
        /// Detaches the handler so the messages model no longer references this instance or sends
        /// it further changes.
        /// </summary>
        public void Dispose()
        {
            conversationsModel.MessagesChanged -= OnMessagesChanged;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Appends an update to the list for one name, creating the list on first use, so a new
        /// hashtag can carry both a count update and a time update.
        /// </summary>
        private static void AddUpdate(AbstractHashtagUpdate update, string hashtagName, IDictionary<string, IList<AbstractHashtagUpdate>> updatesByHashtagName)
        {
            AssertionHelper.NotNull(update, "update");
            AssertionHelper.NotNullOrEmpty(hashtagName, "hashtagName");
            AssertionHelper.NotNull(updatesByHashtagName, "updatesByHashtagName");

            if (!updatesByHashtagName.ContainsKey(hashtagName))
            {
                updatesByHashtagName[hashtagName] = new List<AbstractHashtagUpdate>();
            }

            updatesByHashtagName[hashtagName].Add(update);
        }

        /// <summary>
        /// Only MessageContent and StoryContent bodies are inspected; any other content yields no
        /// names, so those messages leave all counts unchanged.
        /// </summary>
        private IEnumerable<string> ParseHashtags(ConversationMessageItem messageItem)
        {
            AssertionHelper.NotNull(messageItem, "messageItem");

            IMessageContent content = messageItem.Message.Content;

            if (content is MessageContent messageContent)
            {
                return hashtagInspector.GetHashtags(messageContent.Body);
            }

            if (content is StoryContent storyContent)
            {
                return hashtagInspector.GetHashtags(storyContent.Body);
            }

            return Enumerable.Empty<string>();
        }

        private void OnMessagesChanged(object sender, MessagesChangedEventArgs<ConversationMessageItem> messagesChangedEventArgs)
        {
            // Events for any other model id are ignored; the comparison ignores case.
            if (!ConversationId.Equals(messagesChangedEventArgs.ModelId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            IEnumerable<ConversationMessageItem> addedMessages = messagesChangedEventArgs.MessagesAdded;
            IEnumerable<ConversationMessageItem> removedMessages = messagesChangedEventArgs.MessagesRemoved;

            Logger.Verbose("Handling update of '{0}' added and '{1}' removed messages in hashtags model for conversation '{2}' by generating aggregate update.", addedMessages.Count(), removedMessages.Count(), ConversationId);

            IEnumerable<KeyValuePair<string, HashtagUpdateAccumulator>> aggregateUpdate = CreateAggregateUpdate(addedMessages, removedMessages);

            Logger.Verbose("Processing aggregate hashtag update of '{0}' changes in conversation '{1}'.", aggregateUpdate.Count(), ConversationId);

            UpdateHashtags(aggregateUpdate);
        }

        /// <summary>
        /// Both folds share one dictionary, with added messages applied before removed ones.
        /// Example: #a added at t1 and t2 and removed once in the same event gives Count 2 - 1 = 1
        /// and LastReceivedTime t2.
        /// </summary>
        private IEnumerable<KeyValuePair<string, HashtagUpdateAccumulator>> CreateAggregateUpdate(IEnumerable<ConversationMessageItem> addedMessages, IEnumerable<ConversationMessageItem> removedMessages)
        {
            AssertionHelper.NotNull(addedMessages, "addedMessages");
            AssertionHelper.NotNull(removedMessages, "removedMessages");

            var aggregateHashtagUpdate = new Dictionary<string, HashtagUpdateAccumulator>(StringComparer.OrdinalIgnoreCase);

            aggregateHashtagUpdate = addedMessages.Aggregate(aggregateHashtagUpdate, ProcessAddedMessage);
            aggregateHashtagUpdate = removedMessages.Aggregate(aggregateHashtagUpdate, ProcessRemovedMessage);

            return aggregateHashtagUpdate;
        }

        private Dictionary<string, HashtagUpdateAccumulator> ProcessAddedMessage(Dictionary<string, HashtagUpdateAccumulator> aggregate, ConversationMessageItem message)
        {
            AssertionHelper.NotNull(aggregate, "aggregate");
            AssertionHelper.NotNull(message, "message");

            // Each name the inspector returns adds one, so a name returned twice for one message
            // adds two.
            foreach (string hashtagName in ParseHashtags(message))
            {
                DateTimeOffset messageTimeStamp = message.Message.Timestamp;

                if (aggregate.ContainsKey(hashtagName))
                {
                    HashtagUpdateAccumulator update = aggregate[hashtagName];

                    update.Count += 1;
                    // Removals are folded after additions, so an entry found here came from an
                    // earlier added message and already has a time; the later of the two times is
                    // kept.
                    DateTimeOffset lastReceivedTime = update.LastReceivedTime.GetValueOrDefault();
                    update.LastReceivedTime = (messageTimeStamp > lastReceivedTime) ? messageTimeStamp : lastReceivedTime;
                }
                else
                {
                    var update = new HashtagUpdateAccumulator
                    {
                        Count = 1,
                        LastReceivedTime = messageTimeStamp
                    };

                    aggregate[hashtagName] = update;
                }
            }

            return aggregate;
        }

        private Dictionary<string, HashtagUpdateAccumulator> ProcessRemovedMessage(Dictionary<string, HashtagUpdateAccumulator> aggregate, ConversationMessageItem message)
        {
            AssertionHelper.NotNull(aggregate, "aggregate");
            AssertionHelper.NotNull(message, "message");

            foreach (string hashtagName in ParseHashtags(message))
            {
                if (aggregate.ContainsKey(hashtagName))
                {
                    // Removals change only the count, so the time gathered from added messages
                    // stays in place.
                    aggregate[hashtagName].Count -= 1;
                }
                else
                {
                    // A name seen only in removals starts at -1 with no time; UpdateHashtags uses
                    // the negative count to refuse to create it.
                    var update = new HashtagUpdateAccumulator
                    {
                        Count = -1
                    };

                    aggregate[hashtagName] = update;
                }
            }

            return aggregate;
        }

        /// <summary>
        /// Merges the net changes into HashtagsByName, gathering the count and time updates per
        /// name and the removed names, then reports them in one event.
        /// </summary>
        private void UpdateHashtags(IEnumerable<KeyValuePair<string, HashtagUpdateAccumulator>> aggregateUpdate)
        {
            AssertionHelper.NotNull(aggregateUpdate, "aggregateUpdate");

            var updatesByHashtagName = new Dictionary<string, IList<AbstractHashtagUpdate>>(StringComparer.OrdinalIgnoreCase);
            var removedHashtags = new List<string>();

            foreach (KeyValuePair<string, HashtagUpdateAccumulator> pair in aggregateUpdate)
            {
                string hashtagName = pair.Key;
                HashtagUpdateAccumulator aggregatedUpdate = pair.Value;

                if (HashtagsByName.ContainsKey(hashtagName))
                {
                    // ...update count and/or last received time, where greater...
                    Hashtag existingHashtag = HashtagsByName[hashtagName];

                    // A net count of zero leaves the stored count alone, and only the time may
                    // change.
                    if (aggregatedUpdate.Count != 0)
                    {
                        // ...apply update to count and check for removal...
                        int updatedCount = existingHashtag.Count + aggregatedUpdate.Count;

                        if (updatedCount > 0)
                        {
                            Logger.Verbose("Updating hashtag count for '{0}' in conversation '{1}' to '{2}'.", hashtagName, ConversationId, updatedCount);

                            AddUpdate(new HashtagCountUpdate(updatedCount), hashtagName, updatesByHashtagName);

                            existingHashtag.Count = updatedCount;
                        }
                        else
                        {
                            if (updatedCount == 0)
                            {
                                Logger.Verbose("Removing hash tag '{0}' in conversation '{1}' as its total count is now '0'.", hashtagName, ConversationId);
                            }
                            else
                            {
                                Logger.Warn("Removing hash tag '{0}' in conversation '{1}' as its count is now negative: '{2}'.", hashtagName, ConversationId, updatedCount);
                            }

                            removedHashtags.Add(hashtagName);
                            HashtagsByName.Remove(hashtagName);

                            // A removed hashtag skips the time comparison below, so it gets no
                            // time update in the same event.
                            continue;
                        }
                    }

                    DateTimeOffset existingLastReceived = existingHashtag.LastReceivedTime;
                    // A change with no time falls back to default(DateTimeOffset), which is never
                    // later than the stored time, so no time update results.
                    DateTimeOffset aggregatedLastReceived = aggregatedUpdate.LastReceivedTime.GetValueOrDefault();
                    DateTimeOffset updatedLastReceived = existingLastReceived > aggregatedLastReceived ? existingLastReceived : aggregatedLastReceived;

                    if (existingLastReceived != updatedLastReceived)
                    {
                        Logger.Verbose("Updating last received time for hashtag '{0}' in conversation '{1}' to '{2}'.", hashtagName, ConversationId, updatedLastReceived);

                        existingHashtag.LastReceivedTime = updatedLastReceived;

                        // Times are sent as Unix milliseconds in the updates, while the stored
                        // Hashtag keeps the DateTimeOffset.
                        AddUpdate(new HashtagLastReceivedUpdate(updatedLastReceived.ToUnixTimeMilliseconds()), hashtagName, updatesByHashtagName);
                    }
                }
                else
                {
                    // ...add new hashtag...
                    int newHashtagCount = aggregatedUpdate.Count;

                    // A net removal for a name that isn't tracked can't produce a valid count, so
                    // it is logged and dropped.
                    if (aggregatedUpdate.Count < 0)
                    {
                        Logger.Warn("Ignoring negative hashtag count update '{0}' for non-existent hashtag '{1}' in conversation '{2}'.", newHashtagCount, hashtagName, ConversationId);
                        continue;
                    }

                    // A new hashtag needs a time, which only added messages supply.
                    if (!aggregatedUpdate.LastReceivedTime.HasValue)
                    {
                        Logger.Warn("Ignoring hashtag update for new hashtag '{0}' in conversation '{1}' as no last received time has been aggregated.", hashtagName, ConversationId);
                        continue;
                    }

                    DateTimeOffset newHashtagLastReceivedTime = aggregatedUpdate.LastReceivedTime.Value;

                    Logger.Verbose("Adding hashtag '{0}' in conversation '{1}' with count '{2}' and last received time '{3}'.", hashtagName, ConversationId, newHashtagCount, newHashtagLastReceivedTime);

                    HashtagsByName.Add(hashtagName, new Hashtag(newHashtagCount, newHashtagLastReceivedTime));

                    // A newly added hashtag reports both its count and its time, so listeners get
                    // the full state for that name.
                    AddUpdate(new HashtagCountUpdate(aggregatedUpdate.Count), hashtagName, updatesByHashtagName);
                    AddUpdate(new HashtagLastReceivedUpdate(newHashtagLastReceivedTime.ToUnixTimeMilliseconds()), hashtagName, updatesByHashtagName);
                }
            }

            // No event is raised when nothing changed, for example when every name in the messages
            // was filtered out.
            if (updatesByHashtagName.Any() || removedHashtags.Any())
            {
                Logger.Verbose("Raising hashtags changed event in conversation '{0}' as there are '{1}' updates and '{2}' removed hashtags.", ConversationId, updatesByHashtagName.Count, removedHashtags.Count);

                // The update lists go into a new case-insensitive dictionary whose values are
                // typed as IEnumerable, as the event args require.
                this.SafeRaise(
                    ref HashtagsChanged,
                    new HashtagsChangedEventArgs(
                        updatesByHashtagName.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.AsEnumerable(), StringComparer.OrdinalIgnoreCase),
                        removedHashtags));
            }
            else
            {
                Logger.Verbose("Skipping hashtags changed event in conversation '{0}' as there were no hashtag updates triggered.", ConversationId);
            }
        }

        #endregion
    }
}
