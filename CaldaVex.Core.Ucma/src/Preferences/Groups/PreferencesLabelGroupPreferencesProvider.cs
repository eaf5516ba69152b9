/*
 * Keeps the user's group list inside the chat room preferences label. Each method loads that label
 * through the repository strategy, changes its items in memory and writes the whole label back. An
 * item's Joined flag marks membership: removing a group clears the flag instead of deleting the
 * item, so its name and read position stay stored. The write methods load with forceLatest false
 * and turn a PreferencesLoadException into a PreferencesSaveException with the same failure
 * reason. The events have empty accessors, so handlers are discarded and nothing is ever raised,
 * and Dispose does nothing.
 */
namespace CaldaVex.Core.Ucma.Preferences.Groups {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Collaboration.Connectors;
    using Collaboration.Model;
    using Collaboration.Model.Messages;
    using Collaboration.Model.Preferences;
    using Common.Logging;
    using Common.Runtime;
    using Database;
    using Database.Items;
    using Ucma.GroupMessaging;

    internal sealed class PreferencesLabelGroupPreferencesProvider : IGroupPreferencesProvider {
        private readonly IRepositoryStrategy<Database.Labels.IItemisedPreferencesLabel<IChatRoomPreferenceItem>> chatRoomPreferencesRepositoryStrategy;
        /// <summary>
        /// This supplies a fresh ordering id for each last-read message id rebuilt in
        /// CreateGroupPreference.
        /// </summary>
        private readonly IOrderingIdProvider messageOrderingIdProvider;

        public PreferencesLabelGroupPreferencesProvider(IRepositoryStrategy<Database.Labels.IItemisedPreferencesLabel<IChatRoomPreferenceItem>> chatRoomPreferencesRepositoryStrategy,
                                                        IOrderingIdProvider messageOrderingIdProvider) {
            AssertionHelper.NotNull(chatRoomPreferencesRepositoryStrategy, nameof(chatRoomPreferencesRepositoryStrategy));
            AssertionHelper.NotNull(messageOrderingIdProvider, nameof(messageOrderingIdProvider));

            this.chatRoomPreferencesRepositoryStrategy = chatRoomPreferencesRepositoryStrategy;
            this.messageOrderingIdProvider = messageOrderingIdProvider;
        }

        public event EventHandler<GroupAddedEventArgs> GroupAdded {
            add { }
            remove { }
        }

        public event EventHandler<GroupRemovedEventArgs> GroupRemoved {
            add { }
            remove { }
        }

        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead {
            add { }
            remove { }
        }

        public void Dispose() {
        }

        /// <summary>
        /// Only joined items with a non-empty URI become preferences. Duplicates are removed by
        /// case-insensitive Id, and the first occurrence is kept. ToList builds the list once, so
        /// each item takes its ordering id at load time rather than on every enumeration. A URI
        /// that fails group-ID validation makes the conversion throw.
        /// </summary>
        public async Task<IEnumerable<IGroupPreference>> LoadGroupsAsync(bool forceLatest) {
            Database.Labels.IItemisedPreferencesLabel<IChatRoomPreferenceItem> label = await chatRoomPreferencesRepositoryStrategy.GetAsync(forceLatest);
            Logger.Verbose("Loading group preferences by reading from loaded chat rooms label of '{0}' items.", label.Items.Count);
            return label.Items
                        .Where(item => item.Joined && !string.IsNullOrEmpty(item.Uri))
                        .Select(CreateGroupPreference)
                        .Distinct(GroupPreferenceEqualityComparer)
                        .ToList();
        }

        /// <summary>
        /// Groups are matched to label items by URI, ignoring case. A match is rejoined and its
        /// name overwritten, and anything else is appended as a new joined item with ParentId 0.
        /// The label is saved even when nothing changed. If an input repeats an id, for example "a"
        /// twice with no stored item, the first occurrence appends an item. The second then finds
        /// that item and is counted as merged.
        /// </summary>
        public async Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups) {
            AssertionHelper.NotNull(groups, nameof(groups));

            Database.Labels.IItemisedPreferencesLabel<IChatRoomPreferenceItem> label;
            try {
                label = await chatRoomPreferencesRepositoryStrategy.GetAsync(false);
            } catch (PreferencesLoadException e) {
                throw new PreferencesSaveException("Could not add groups because chatroom preferences could not be loaded. See the inner exception for details.", e, e.FailureReason);
            }

            Logger.Verbose("Adding group preferences by merging '{0}' new groups into loaded chat rooms label of size '{1}' items.", groups.Count(), label.Items.Count);
            var addedGroups = new List<string>();
            var mergedGroups = new List<string>();
            foreach (SaveableGroupPreference groupPreference in groups) {
                // The comparison uses the raw Id and stored URI, not normalized forms.
                IChatRoomPreferenceItem existingItem = label.Items.FirstOrDefault(preferenceItem => string.Equals(preferenceItem.Uri, groupPreference.Id, StringComparison.OrdinalIgnoreCase));
                if (existingItem != null) {
                    existingItem.Joined = true;
                    existingItem.Name = groupPreference.Name;
                    mergedGroups.Add(groupPreference.Id);
                } else {
                    var chatPreferenceItem = new ChatRoomPreferenceItem {
                        Uri = groupPreference.Id,
                        Name = groupPreference.Name,
                        Joined = true,
                        ParentId = 0
                    };
                    label.Items.Add(chatPreferenceItem);
                    addedGroups.Add(groupPreference.Id);
                }
            }

            Logger.Verbose("Saving '{0}' added group preferences by saving label of length '{1}' with '{2}' added groups and '{3}' updated groups by saving back to preferences repository. Added groups: '{4}', merged groups: '{5}'.",
                           groups.Count(), label.Items.Count, addedGroups.Count, mergedGroups.Count, string.Join(", ", addedGroups), string.Join(", ", mergedGroups));
            await chatRoomPreferencesRepositoryStrategy.SetAsync(label);
        }

        /// <summary>
        /// Every label item whose URI matches one of the ids, ignoring case, has Joined cleared.
        /// Items already not joined still count as matches, so the label is saved whenever at least
        /// one URI matches. With no matches nothing is written.
        /// </summary>
        public async Task RemoveGroupsAsync(IEnumerable<string> groupIds) {
            AssertionHelper.NotNull(groupIds, nameof(groupIds));

            Database.Labels.IItemisedPreferencesLabel<IChatRoomPreferenceItem> label;
            try {
                label = await chatRoomPreferencesRepositoryStrategy.GetAsync(false);
            } catch (PreferencesLoadException e) {
                throw new PreferencesSaveException("Could not remove groups because chatroom preferences could not be loaded. See the inner exception for details.", e, e.FailureReason);
            }

            Logger.Verbose("Adding group preferences by updating '{0}' removed groups in loaded chat rooms label of size '{1}' items.", groupIds.Count(), label.Items.Count);
            List<IChatRoomPreferenceItem> updatedPreferenceItems = label.Items
                                                                        .Where(preferenceItem => groupIds.Contains(preferenceItem.Uri, StringComparer.OrdinalIgnoreCase))
                                                                        .ToList();
            if (!updatedPreferenceItems.Any()) {
                Logger.Verbose("Skipping saving group preferences chat rooms label for removal of '{0}' groups as no groups are already added.", groupIds.Count());
                return;
            }

            foreach (IChatRoomPreferenceItem preferenceItem in updatedPreferenceItems) {
                preferenceItem.Joined = false;
            }

            Logger.Verbose("Saving '{0}' removed group preferences by saving label of length '{1}' with '{2}' updated groups back to preferences repository.", groupIds.Count(), label.Items.Count, updatedPreferenceItems.Count);
            await chatRoomPreferencesRepositoryStrategy.SetAsync(label);
        }

        /// <summary>
        /// Updates are applied in order. The first one whose group is absent or not joined throws
        /// InvalidOperationException, and because the label has not been written yet, no earlier
        /// update in the call is saved. Only PersistentGroupMessageId values are applied, and other
        /// id types are skipped. The label is saved only when at least one stored id actually
        /// changed. For example, two updates where one repeats the stored id give a count of 1 and
        /// one save.
        /// </summary>
        public async Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates) {
            AssertionHelper.NotNull(updates, nameof(updates));

            Database.Labels.IItemisedPreferencesLabel<IChatRoomPreferenceItem> label;
            try {
                label = await chatRoomPreferencesRepositoryStrategy.GetAsync(false);
            } catch (PreferencesLoadException e) {
                throw new PreferencesSaveException("Could not mark group as read because chatroom preferences could not be loaded. See the inner exception for details.", e, e.FailureReason);
            }

            Logger.Verbose("Marking '{0}' groups as read by updating items in loaded chat room preferences label of length '{1}' items.", updates.Count(), label.Items.Count);
            var updatedPreferenceItems = 0;
            foreach (IMarkAsReadUpdate markAsReadUpdate in updates) {
                IChatPreferenceItem updatedItem = label.Items.FirstOrDefault(preferenceItem => string.Equals(preferenceItem.Uri, markAsReadUpdate.Id, StringComparison.OrdinalIgnoreCase));
                if (updatedItem == null || updatedItem.Joined == false) {
                    throw new InvalidOperationException("Could not mark group '" + markAsReadUpdate.Id + "' as read as it is not added.");
                }

                var persistentGroupMessageId = markAsReadUpdate.LastReadId as PersistentGroupMessageId;
                if (persistentGroupMessageId != null && updatedItem.LastReadMessageId != persistentGroupMessageId.MessageId) {
                    updatedItem.LastReadMessageId = persistentGroupMessageId.MessageId;
                    updatedItem.LastReadMessageTime = persistentGroupMessageId.Timestamp.UtcDateTime;
                    updatedPreferenceItems++;   
                }
            }

            if (updatedPreferenceItems == 0) {
                Logger.Verbose("Skipping marking '{0}' groups as read by saving chat rooms preferences label as the given updates represent no changes to the '{1}' loaded label items.", updates.Count(), label.Items.Count);
                return;
            }

            Logger.Verbose("Marking '{0}' groups as read by saving update chat rooms label of length '{1}' back to preferences repository with '{2}' updated items.", updates.Count(), label.Items.Count, updatedPreferenceItems);
            await chatRoomPreferencesRepositoryStrategy.SetAsync(label);
        }

        /// <summary>
        /// Name metadata is added only when the stored name is non-empty and differs from the
        /// normalized URI, ignoring case. Last-read metadata needs a positive stored message id and
        /// a stored time whose year is not 1001. It gets a new ordering id on every call, so
        /// separate loads give the same message different ordering ids.
        /// </summary>
        private IGroupPreference CreateGroupPreference(IChatRoomPreferenceItem chatRoomPreferenceItem) {
            AssertionHelper.NotNull(chatRoomPreferenceItem, nameof(chatRoomPreferenceItem));

            var metadata = new List<Collaboration.Model.Groups.IGroupMetadata>();

            string normalizedUri = ChatIdHelper.NormalizeAndValidate(chatRoomPreferenceItem.Uri, ChatType.Group);

            string nameOrNull = chatRoomPreferenceItem.Name;
            if (!string.IsNullOrEmpty(nameOrNull) && !string.Equals(normalizedUri, nameOrNull, StringComparison.OrdinalIgnoreCase)) {
                metadata.Add(new NameMetadata(nameOrNull));
            }

            if (chatRoomPreferenceItem.LastReadMessageId > 0 && chatRoomPreferenceItem.LastReadMessageTime.Year != 1001) {
                IMessageId lastReadMessageId = new PersistentGroupMessageId(chatRoomPreferenceItem.LastReadMessageId, messageOrderingIdProvider.GetNextOrderingId(), new DateTimeOffset(chatRoomPreferenceItem.LastReadMessageTime));
                metadata.Add(new LastReadMessageMetadata(lastReadMessageId));
            }

            return new GroupPreference(normalizedUri, metadata);
        }

        /// <summary>
        /// Ids are equal when they match ordinally ignoring case. The hash lowercases the id with
        /// the invariant culture, so ids that differ only in case hash alike, as Distinct needs.
        /// </summary>
        private static readonly IEqualityComparer<IGroupPreference> GroupPreferenceEqualityComparer = new Common.Collections.FunctionalEqualityComparer<IGroupPreference>(
            (p1, p2) => p1.Id.Equals(p2.Id, StringComparison.OrdinalIgnoreCase),
            p => p.Id.ToLower(System.Globalization.CultureInfo.InvariantCulture).GetHashCode());
    }
}
