using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Hashtags
{
    /// <summary>
    /// This is the default implementation of <see cref="IHashtagDelta" />.
    /// </summary>
    internal sealed class HashtagDelta : IHashtagDelta
    {
        /// <summary>
        /// Per-conversation hashtag state; Revert reads it to rebuild updates, and its
        /// HashtagsChanged event is what fills this delta.
        /// </summary>
        private readonly IHashtagModel hashtagModel;

        // Updates that we will send to the online services.
        private readonly IDictionary<string, IList<AbstractHashtagUpdate>> hashtagUpdatesByName;

        // Removed hashtags that we will send to the online services.
        private readonly IList<string> removedHashtags;

        /// <summary>
        /// This is the main constructor for an <see cref="HashtagDelta" />.
        /// </summary>
        /// <param name="hashtagModel">The underlying <see cref="IHashtagModel" />.</param>
        public HashtagDelta(IHashtagModel hashtagModel)
        {
            // Validate the underlying model.
            AssertionHelper.NotNull(hashtagModel, nameof(hashtagModel));

            // Keep reference to underlying model.
            this.hashtagModel = hashtagModel;

            // Initialize the collections, keying the updates case-insensitively.
            hashtagUpdatesByName = new Dictionary<string, IList<AbstractHashtagUpdate>>(StringComparer.OrdinalIgnoreCase);
            // Removed names are kept in arrival order, and a name can appear more than once if the
            // model reports the same removal twice without an update in between.
            removedHashtags = new List<string>();

            // Listen for changes in the underlying model.
            this.hashtagModel.HashtagsChanged += OnHashtagsChanged;
        }

        /// <see cref="IHashtagDelta.DeltaChanged" />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <see cref="IHashtagDelta.Dispose" />
        public void Dispose()
        {
            // Unsubscribing is the only cleanup; without it the model keeps this delta alive and
            // keeps feeding it changes after disposal.
            hashtagModel.HashtagsChanged -= OnHashtagsChanged;
        }

        /// <see cref="IHashtagDelta.Flush" />
        public HashtagsUpdate Flush()
        {
            // Copy the updates that we have captured.
            // Note that this is a shallow copy, which is intended, since we want to change the hashtagUpdatesByName instance immediately.
            var hashtagUpdates = hashtagUpdatesByName.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.AsEnumerable(), StringComparer.OrdinalIgnoreCase);

            // Copy the removed hashtags that we have captured.
            var hashtagsRemoved = removedHashtags.ToList();

            // Counts are taken from the copies, so they describe what is being returned rather
            // than the cleared collections.
            Logger.Verbose("Flushing '{0}' updated hashtags and '{1}' removed hashtags in conversation '{2}'.", hashtagUpdates.Count, hashtagsRemoved.Count, hashtagModel.ConversationId);

            // Reset the updates collection.
            hashtagUpdatesByName.Clear();

            // Reset the removed hashtags collection.
            removedHashtags.Clear();

            // The update owns the copied dictionary and list, so clearing the live collections
            // just above does not empty what is returned.
            return new HashtagsUpdate(hashtagUpdates, hashtagsRemoved);
        }

        /// <see cref="IHashtagDelta.Revert()" />
        public void Revert()
        {
            // Reset the updates collection.
            hashtagUpdatesByName.Clear();

            // Reset the removed hashtags collection.
            removedHashtags.Clear();

            // Rebuild the updates from the current state of the underlying hashtag model.
            var hashtagsByName = hashtagModel.HashtagsByName;

            // A full revert discards pending removals; any hashtag no longer in the model will not
            // be sent as removed again.
            Logger.Verbose("Reverting entire delta of '{0}' hashtags for conversation '{1}'.", hashtagsByName.Count, hashtagModel.ConversationId);

            // Every hashtag in the model gets both a count and a last-received update, so the
            // whole current state is sent on the next flush.
            foreach (var hashtagByName in hashtagsByName)
            {
                // Capture the current hashtag.
                var hashtag = hashtagByName.Value;

                // Record a count update and last-received update for this hashtag.
                hashtagUpdatesByName[hashtagByName.Key] = new List<AbstractHashtagUpdate>
                {
                    new HashtagCountUpdate(hashtag.Count),
                    new HashtagLastReceivedUpdate(hashtag.LastReceivedTime.ToUnixTimeMilliseconds())
                };
            }
        }

        /// <see cref="IHashtagDelta.Revert(HashtagsUpdate)" />
        public void Revert(HashtagsUpdate hashtagsUpdate)
        {
            // Validate parameter.
            AssertionHelper.NotNull(hashtagsUpdate, nameof(hashtagsUpdate));

            // Values are re-read from the current model, so a reverted update sends the latest
            // count and time, not the ones that failed to send.
            var currentHashtagsByName = hashtagModel.HashtagsByName;

            // Get hashtags that we should re-add to our removed hashtags collection - i.e. removed hashtags that are not removed in our current model and that
            // are also not contained in our removed hashtags collection.
            var hashtagsToAddToRemoved = hashtagsUpdate.RemovedHashtags.Where(removedHashtag => !currentHashtagsByName.ContainsKey(removedHashtag) && !removedHashtags.Contains(removedHashtag))
                .ToList();

            // The number of update sets logged can exceed the number actually re-added, since
            // hashtags no longer in the model are skipped.
            Logger.Verbose("Reverting hashtag delta in conversation '{0}' by adding '{1}' removed hashtags and processing '{2}' sets of updates.", hashtagModel.ConversationId, hashtagsToAddToRemoved.Count, hashtagsUpdate.Updates.Count);

            foreach (var hashtagToAddToRemoved in hashtagsToAddToRemoved)
            {
                // Only names still absent from the model and not already pending are re-queued, so
                // a failed removal is retried without duplicating.
                removedHashtags.Add(hashtagToAddToRemoved);
            }

            // Deal with updates to hashtags - if they still exist, then we need to re-add some updates to our delta.
            foreach (var hashtagUpdateKvp in hashtagsUpdate.Updates)
            {
                var hashtagName = hashtagUpdateKvp.Key;
                var updates = hashtagUpdateKvp.Value;

                // If the underlying model contains the hashtag, then we need to re-add the first update of its type.
                if (currentHashtagsByName.ContainsKey(hashtagName))
                {
                    // Take note of which updates we need to add to the delta.
                    var updatesToAdd = new List<AbstractHashtagUpdate>();

                    // Get existing updates for this hashtag.
                    var existingUpdates = hashtagUpdatesByName.ContainsKey(hashtagName) ? hashtagUpdatesByName[hashtagName] : null;

                    // Get the hashtag.
                    var hashtag = currentHashtagsByName[hashtagName];

                    // If there's a count update in either the parameter or existing collections, we need to add it again.
                    if (updates.OfType<HashtagCountUpdate>()
                            .Any() ||
                        (existingUpdates != null && existingUpdates.OfType<HashtagCountUpdate>()
                             .Any()))
                    {
                        // Example: a failed count of 3 for a tag now at 5 is re-added as a count
                        // update of 5.
                        updatesToAdd.Add(new HashtagCountUpdate(hashtag.Count));
                    }

                    // If there's a last received update in either the parameter or existing collections, we need to add it again.
                    if (updates.OfType<HashtagLastReceivedUpdate>()
                            .Any() ||
                        (existingUpdates != null && existingUpdates.OfType<HashtagLastReceivedUpdate>()
                             .Any()))
                    {
                        updatesToAdd.Add(new HashtagLastReceivedUpdate(hashtag.LastReceivedTime.ToUnixTimeMilliseconds()));
                    }

                    // Replaces any pending list for this name; only count and last-received types
                    // survive, each at most once.
                    hashtagUpdatesByName[hashtagName] = updatesToAdd;
                }
            }

            Logger.Verbose("Completing hashtag delta in conversation '{0}' after update reversion - there are '{1}' updates and '{2}' removals pending.", hashtagModel.ConversationId, hashtagUpdatesByName.Count, removedHashtags.Count);
        }

        /// <summary>
        /// Runs whenever the model changes; removals are applied before updates, so a name both
        /// removed and updated in one event ends up as an update.
        /// </summary>
        private void OnHashtagsChanged(object sender, HashtagsChangedEventArgs hashtagsChangedEventArgs)
        {
            var removedHashtagsToAdd = hashtagsChangedEventArgs.RemovedHashtags;
            var hashtagUpdatesToAdd = hashtagsChangedEventArgs.Updates;

            Logger.Verbose("Handling hashtag model change in conversation '{0}' by updating the delta with '{1}' updated hashtags and '{2}' removed hashtags.", hashtagModel.ConversationId, hashtagUpdatesToAdd.Count, removedHashtagsToAdd.Count());

            // Deal with resetting removed hashtags.
            foreach (var removedHashtagToAdd in hashtagsChangedEventArgs.RemovedHashtags)
            {
                // Since this is not being updated as of now, make sure that we aren't logging any updates for it.
                if (hashtagUpdatesByName.ContainsKey(removedHashtagToAdd))
                {
                    // A pending update for a removed hashtag is dropped so the services never get
                    // an update and a removal for the same name.
                    hashtagUpdatesByName.Remove(removedHashtagToAdd);
                }

                removedHashtags.Add(removedHashtagToAdd);
            }

            // Deal with updates to hashtags.
            foreach (var hashtagUpdateKvp in hashtagsChangedEventArgs.Updates)
            {
                var hashtagName = hashtagUpdateKvp.Key;

                // Since this hashtag is no longer removed, make sure to remove it from the removed hashtag collection.
                if (removedHashtags.Contains(hashtagName))
                {
                    // List.Remove drops only the first occurrence, so a name added twice as
                    // removed would stay pending once.
                    removedHashtags.Remove(hashtagName);
                }

                var updatesToAdd = hashtagUpdateKvp.Value;

                // If we don't have that hashtag record in our updates collection, just add it.
                if (!hashtagUpdatesByName.ContainsKey(hashtagName))
                {
                    // Copied into a new list so later aggregation never changes the collection
                    // held by the event arguments.
                    hashtagUpdatesByName[hashtagName] = updatesToAdd.ToList();
                }

                // Otherwise, we need to aggregate updates based on the type.
                else
                {
                    var existingHashtagUpdates = hashtagUpdatesByName[hashtagName];

                    // For each incoming update, any pending update of the same type is replaced,
                    // so at most the newest of each type is kept per hashtag.
                    existingHashtagUpdates = updatesToAdd.Aggregate(existingHashtagUpdates, (current, update) => current.Where(u => !u.TypeEquals(update))
                                                                        .Concat(update.ToEnumerable())
                                                                        .ToList());
                    hashtagUpdatesByName[hashtagName] = existingHashtagUpdates;
                }
            }

            Logger.Verbose("Notifying of hashtag delta change in conversation '{0}' as there are now '{1}' updates and '{2}' removals pending.", hashtagModel.ConversationId, hashtagUpdatesByName.Count, removedHashtags.Count);

            // Raised on every model change, even when the event carried no removals or updates.
            NotifyDeltaChanged();
        }

        private void NotifyDeltaChanged()
        {
            // The delta id is the conversation id, so listeners know which conversation to flush.
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(hashtagModel.ConversationId, null));
        }
    }
}
