using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Values;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    /// <summary>
    /// This class implements <see cref="T:IFilterPreferenceConverter"/> to convert between filter preferences and other
    /// models and data transfer objects.
    /// </summary>
    internal sealed class FilterPreferenceConverter : IFilterPreferenceConverter
    {
        /// <summary>
        /// The filter ID helper used to normalize filter IDs.
        /// </summary>
        private readonly IFilterIdHelper filterIdHelper;

        /// <summary>
        /// The timestamp provider used to timestamp created filter settings.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Constructor that takes a filter ID helper and timestamp provider as input.
        /// </summary>
        /// <param name="filterIdHelper">The filter ID helper to use.</param>
        /// <param name="timestampProvider">The timestamp provider to use.</param>
        public FilterPreferenceConverter(IFilterIdHelper filterIdHelper, ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(filterIdHelper, "filterIdHelper");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");

            this.filterIdHelper = filterIdHelper;
            this.timestampProvider = timestampProvider;
        }

        /// <summary>
        /// Converts a filter preference to a filter setting.
        /// </summary>
        /// <param name="filterPreference">The filter preference to convert.</param>
        /// <param name="instanceId">The instance ID of the filter setting to create.</param>
        /// <returns>An <see cref="T:IFilterSetting"/> instance.</returns>
        public IFilterSetting ConvertToFilterSetting(IFilterPreference filterPreference, long instanceId)
        {
            AssertionHelper.NotNull(filterPreference, "filterPreference");
            UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");

            // Get senders to include.
            ContactMatchCriteria contactMatchCriteria = filterPreference.FilterSettings.MatchCriteria
                .OfType<ContactMatchCriteria>()
                .FirstOrDefault();
            // Sender scope codes written to the presence setting: 0 is any sender excluding own
            // messages, 1 is any sender including own messages, 2 is specified senders. The same
            // codes are read back in the switch of ConvertToFilterPreference.
            int filterSenderSetting = 0;

            if (contactMatchCriteria != null)
            {
                // Listed contacts take precedence over IncludeOwnMessages, so a criteria with
                // contacts and own messages both set is stored as 2 and the own-messages flag is
                // lost. "Me only" (Include mode, no contacts) falls to 1 and reads back as any
                // sender.
                if (contactMatchCriteria.ContactIds.Any())
                {
                    // Specified senders.
                    filterSenderSetting = 2;
                }
                else if (contactMatchCriteria.IncludeOwnMessages)
                {
                    // Any sender, including own messages.
                    filterSenderSetting = 1;
                }
            }

            // Get keyword matching criteria.
            TextToMatchCriteria textToMatchCriteria = filterPreference.FilterSettings.MatchCriteria
                .OfType<TextToMatchCriteria>()
                .FirstOrDefault();
            // With no text criteria, keywords are empty and both flags are false. Match case and
            // regex have no place in the setting and are dropped.
            string keywords = (textToMatchCriteria == null) ? string.Empty : textToMatchCriteria.TextToMatch;
            bool matchWholeWords = textToMatchCriteria != null && textToMatchCriteria.MatchWholeWords;
            bool matchAllWords = textToMatchCriteria != null && textToMatchCriteria.MatchAllWords;

            // Create filter setting
            return new FilterSetting(
                filterPreference.Id,
                instanceId,
                0,
                timestampProvider.GetUtcTimestamp(),
                0,
                0,
                filterPreference.DisplayName,
                filterSenderSetting,
                (contactMatchCriteria == null) ? Enumerable.Empty<string>() : contactMatchCriteria.ContactIds,
                keywords,
                matchWholeWords,
                matchAllWords);
        }

        /// <summary>
        /// Converts a filter preference to filter setting by generating an instance ID.
        /// </summary>
        /// <param name="filterPreference">The filter preference to convert.</param>
        /// <param name="instanceIdGenerator">The generator used to generate an instance ID.</param>
        /// <returns>An <see cref="T:IFilterSetting"/> instance.</returns>
        public IFilterSetting ConvertToFilterSetting(
            IFilterPreference filterPreference,
            IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator)
        {
            AssertionHelper.NotNull(filterPreference, "filterPreference");
            AssertionHelper.NotNull(instanceIdGenerator, "instanceIdGenerator");

            // A new instance ID is generated on every call, so converting the same preference
            // twice gives two settings with different instance IDs.
            long instanceId = instanceIdGenerator.GenerateInstanceId();
            return ConvertToFilterSetting(filterPreference, instanceId);
        }

        /// <summary>
        /// Converts a filter setting to a filter preference.
        /// </summary>
        /// <param name="filterSetting">The filter setting to convert.</param>
        /// <returns>An <see cref="T:IFilterPreference"/> instance.</returns>
        public IFilterPreference ConvertToFilterPreference(IFilterSetting filterSetting)
        {
            AssertionHelper.NotNull(filterSetting, "filterSetting");

            // Create criteria for matching chat to filter in order of increasing processor intensity
            ChatMatchCriteria chatMatchCriteria = new ChatMatchCriteria(
                new Dictionary<string, ChatType>(),
                false,
                false,
                false
            );

            ContactMatchCriteria contactMatchCriteria = null;
            // A scope other than 0, 1 or 2 leaves the contact criteria null, so the filter has no
            // sender criteria at all.
            switch (filterSetting.SenderScope)
            {
                // Exclude mode with an empty list means no one is excluded, so every sender except
                // the user matches.
                case 0:
                    // Any sender, excluding own messages.
                    contactMatchCriteria = new ContactMatchCriteria(
                        false,
                        Enumerable.Empty<string>(),
                        MatchMode.Blacklist
                    );

                    break;

                case 1:
                    // Any sender, including own messages.
                    contactMatchCriteria = new ContactMatchCriteria(
                        true,
                        Enumerable.Empty<string>(),
                        MatchMode.Blacklist
                    );

                    break;

                // Every sender is normalized as a one-on-one chat ID. The whole conversion fails
                // if one of them is invalid, because this path has no catch, unlike the channel
                // list in the item overload.
                case 2:
                    // Ensure all contact IDs are normalized
                    contactMatchCriteria = new ContactMatchCriteria(
                        false,
                        filterSetting.SpecificSenders
                            .Select(s => ChatIdHelper.NormalizeAndValidate(s, ChatType.Private))
                            .ToList(),
                        MatchMode.Whitelist
                    );

                    break;
            }

            // Create text match criteria
            TextToMatchCriteria textToMatchCriteria = new TextToMatchCriteria(
                filterSetting.Keywords,
                filterSetting.MatchWholeWords,
                filterSetting.MatchAllWords,
                false,
                false
            );

            // Create filter metadata
            FilterUserDefinedMetadata userDefinedMetadata = new FilterUserDefinedMetadata(true);

            // The user-defined flag is always true here. No disabled or broadcast metadata is
            // added, so the filter reads as enabled.
            return new FilterPreference(
                filterIdHelper.Normalize(filterSetting.FilterId),
                filterSetting.Name,
                new FilterSettings(
                    EnumerableUtilities.CreateEnumerable<IMatchCriteria>(
                        chatMatchCriteria,
                        contactMatchCriteria,
                        textToMatchCriteria
                    ),
                    EnumerableUtilities.CreateEnumerable<IMetadata>(
                        userDefinedMetadata
                    )
                )
            );
        }

        /// <summary>
        /// Converts a filter preference to a filter preference item.
        /// </summary>
        /// <param name="filterPreference">The filter preference to convert.</param>
        /// <returns>An <see cref="T:IFilterPreferenceItem"/> instance.</returns>
        public IFilterPreferenceItem ConvertToFilterPreferenceItem(IFilterPreference filterPreference)
        {
            AssertionHelper.NotNull(filterPreference, "filterPreference");

            // Initialize the preference item instance based on whether the associated filter is user-defined
            IFilterPreferenceItem filterPreferenceItem;

            FilterUserDefinedMetadata userDefinedMetadata = filterPreference.FilterSettings.Metadata
                .OfType<FilterUserDefinedMetadata>()
                .FirstOrDefault();

            // Only an explicit false selects the generated item type; a missing flag counts as
            // user-defined.
            if (userDefinedMetadata == null || userDefinedMetadata.IsUserDefined)
            {
                // Default to user-defined to maintain backwards compatibility with clients that do not actually
                // send user-defined metadata.
                filterPreferenceItem = new UserFilterPreferenceItem();
            }
            else
            {
                filterPreferenceItem = new GeneratedFilterPreferenceItem();
            }

            // Both item types are filled the same way; only their runtime type records the
            // user-defined flag, which is read back by the `is` check in
            // ConvertToFilterPreference.
            InitializeFilterPreferenceItem(filterPreference, filterPreferenceItem);
            return filterPreferenceItem;
        }

        /// <summary>
        /// Updates the specified existing filter preference item with the specified filter preference.
        /// </summary>
        /// <param name="filterPreference">The filter preference with the values to apply.</param>
        /// <param name="existingItem">The filter preference item to update.</param>
        public void UpdateFilterPreferenceItem(IFilterPreference filterPreference, IFilterPreferenceItem existingItem)
        {
            AssertionHelper.NotNull(filterPreference, "filterPreference");
            AssertionHelper.NotNull(existingItem, "existingItem");

            // The Uris lists are appended to during initialization, so clear them first to drop
            // channels and users that the item already holds.
            existingItem.SpecifiedChannels.Uris.Clear();
            existingItem.SpecifiedUsers.Uris.Clear();
            InitializeFilterPreferenceItem(filterPreference, existingItem);
        }

        /// <summary>
        /// Converts a filter preference item to a filter preference.
        /// </summary>
        /// <param name="filterPreferenceItem">The filter preference item to convert.</param>
        /// <returns>An <see cref="T:IFilterPreference"/> instance.</returns>
        public IFilterPreference ConvertToFilterPreference(IFilterPreferenceItem filterPreferenceItem)
        {
            AssertionHelper.NotNull(filterPreferenceItem, "filterPreferenceItem");

            // Create criteria for matching chat to filter in order of increasing processor intensity
            IDictionary<string, ChatType> chatIdsByType;

            try
            {
                // ToDictionary throws ArgumentException on a duplicate normalized key, which is
                // caught below. An invalid URI likely fails the same way, so one bad or repeated
                // channel empties the whole channel list.
                chatIdsByType = filterPreferenceItem.SpecifiedChannels.Uris.ToDictionary(
                    channelUri => ChatIdHelper.NormalizeAndValidate(channelUri.Uri.AbsoluteUri, ChatIdHelper.GetChatType(channelUri.Uri.AbsoluteUri)),
                    channelUri => ChatIdHelper.GetChatType(channelUri.Uri.AbsoluteUri)
                );
            }
            catch (ArgumentException e)
            {
                Logger.Error("Could not convert channel list for filter '{0}'. See inner exception for details.", e, filterPreferenceItem.Name);

                // With an empty channel list and any-channel behavior, the filter widens to all
                // chats instead of failing the load.
                chatIdsByType = new Dictionary<string, ChatType>();
            }

            ChatMatchCriteria chatMatchCriteria = new ChatMatchCriteria(
                chatIdsByType,
                filterPreferenceItem.ChannelBehavior == FilterChannelBehavior.AnyPrivateChat,
                filterPreferenceItem.ChannelBehavior == FilterChannelBehavior.AnyChannel,
                false
            );

            // A user behavior outside these four cases leaves the contact criteria null.
            ContactMatchCriteria contactMatchCriteria = null;
            switch (filterPreferenceItem.UserBehavior)
            {
                case FilterUserBehavior.AnyUser:
                    contactMatchCriteria = new ContactMatchCriteria(
                        true,
                        new List<string>(),
                        MatchMode.Blacklist
                    );

                    break;

                case FilterUserBehavior.AnyUserExceptMe:
                    contactMatchCriteria = new ContactMatchCriteria(
                        false,
                        new List<string>(),
                        MatchMode.Blacklist
                    );

                    break;

                // Include mode with an empty list means only the user's own messages match. It is
                // told apart from AnyUser by MatchMode alone.
                case FilterUserBehavior.Me:
                    contactMatchCriteria = new ContactMatchCriteria(
                        true,
                        new List<string>(),
                        MatchMode.Whitelist
                    );

                    break;

                // The contact list stays lazy and is evaluated each time it is enumerated,
                // normalizing again on each pass.
                case FilterUserBehavior.SpecifiedUsers:
                    contactMatchCriteria = new ContactMatchCriteria(
                        false,
                        // Ignore user URIs without well-formed Contact IDs
                        filterPreferenceItem.SpecifiedUsers.Uris
                            .Where(userUri => userUri.HasWellFormedUri)
                            .Select(userUri => ChatIdHelper.NormalizeAndValidate(userUri.Uri.AbsoluteUri, ChatType.Private)),
                        MatchMode.Whitelist
                    );

                    break;
            }

            // MatchAllWords is not stored on the item and always comes back false. A null text
            // becomes empty.
            TextToMatchCriteria textToMatchCriteria = new TextToMatchCriteria(
                filterPreferenceItem.TextToMatch ?? string.Empty,
                filterPreferenceItem.MatchWholeWords,
                false,
                filterPreferenceItem.MatchCase,
                filterPreferenceItem.UseRegex
            );

            // Create metadata
            FilterDisabledMetadata disabledMetadata = new FilterDisabledMetadata(!filterPreferenceItem.Enabled);
            // Broadcast is always enabled for filters loaded from preference items.
            FilterBroadcastEnabledMetadata broadcastEnabledMetadata = new FilterBroadcastEnabledMetadata(true);
            FilterUserDefinedMetadata userDefinedMetadata = new FilterUserDefinedMetadata(filterPreferenceItem is UserFilterPreferenceItem);

            // Create match criteria
            IEnumerable<IMatchCriteria> matchCriteria = EnumerableUtilities.CreateEnumerable<IMatchCriteria>(
                chatMatchCriteria,
                contactMatchCriteria,
                textToMatchCriteria
            );

            // Create filter metadata
            IEnumerable<IMetadata> metadata = EnumerableUtilities.CreateEnumerable<IMetadata>(
                disabledMetadata,
                broadcastEnabledMetadata,
                userDefinedMetadata
            );

            return new FilterPreference(
                filterIdHelper.Normalize(filterPreferenceItem.Uri),
                filterPreferenceItem.Name,
                new FilterSettings(matchCriteria, metadata)
            );
        }

        /// <summary>
        /// Initializes the given filter preference item from a filter preference.
        /// </summary>
        /// <param name="filterPreference">The filter preference to convert.</param>
        /// <param name="filterPreferenceItem">The filter preference item to initialize.</param>
        private static void InitializeFilterPreferenceItem(IFilterPreference filterPreference, IFilterPreferenceItem filterPreferenceItem)
        {
            AssertionHelper.NotNull(filterPreference, "filterPreference");
            AssertionHelper.NotNull(filterPreferenceItem, "filterPreferenceItem");

            List<IMetadata> metadata = filterPreference.FilterSettings.Metadata.ToList();
            List<IMatchCriteria> matchCriteria = filterPreference.FilterSettings.MatchCriteria.ToList();

            ChatMatchCriteria chatMatchCriteria = matchCriteria.OfType<ChatMatchCriteria>().FirstOrDefault();
            // A non-empty channel list wins over the OnlyGroup and OnlyPrivate flags. When both
            // flags are set, OnlyGroup wins.
            if (chatMatchCriteria != null && chatMatchCriteria.ChatIdsByType.Any())
            {
                filterPreferenceItem.ChannelBehavior = FilterChannelBehavior.SpecifiedChannelsAndPrivateChats;

                List<AbstractChannelUriPreferenceItem> channelUris = new List<AbstractChannelUriPreferenceItem>();
                foreach (KeyValuePair<string, ChatType> kvp in chatMatchCriteria.ChatIdsByType)
                {
                    if (kvp.Value == ChatType.Group)
                    {
                        // Only group-chat IDs become room items; every other chat type is stored
                        // as a user item. Each key must parse as an absolute URI, or the Uri
                        // constructor throws.
                        channelUris.Add(new ChatRoomUriPreferenceItem(new Uri(kvp.Key)));
                    }
                    else
                    {
                        channelUris.Add(new UserUriPreferenceItem(new Uri(kvp.Key)));
                    }
                }

                filterPreferenceItem.SpecifiedChannels.Uris.AddRange(channelUris);
            }
            else if (chatMatchCriteria != null && chatMatchCriteria.OnlyGroup)
            {
                filterPreferenceItem.ChannelBehavior = FilterChannelBehavior.AnyChannel;
            }
            else if (chatMatchCriteria != null && chatMatchCriteria.OnlyPrivate)
            {
                filterPreferenceItem.ChannelBehavior = FilterChannelBehavior.AnyPrivateChat;
            }
            else
            {
                filterPreferenceItem.ChannelBehavior = FilterChannelBehavior.AnyChannelOrPrivateChat;
            }

            ContactMatchCriteria contactMatchCriteria = matchCriteria.OfType<ContactMatchCriteria>().FirstOrDefault();

            // A contact list takes priority over mode. Include mode with no contacts maps to Me.
            // Any other case maps on the own-messages flag, so Exclude mode with contacts set
            // still becomes SpecifiedUsers.
            if (contactMatchCriteria?.ContactIds != null && contactMatchCriteria.ContactIds.Any())
            {
                filterPreferenceItem.SpecifiedUsers.Uris.AddRange(contactMatchCriteria.ContactIds.Select(cid => new UserUriPreferenceItem(cid)));
                filterPreferenceItem.UserBehavior = FilterUserBehavior.SpecifiedUsers;
            }
            else if (contactMatchCriteria != null && contactMatchCriteria.MatchMode == MatchMode.Whitelist)
            {
                filterPreferenceItem.UserBehavior = FilterUserBehavior.Me;
            }
            else if (contactMatchCriteria != null && contactMatchCriteria.IncludeOwnMessages)
            {
                filterPreferenceItem.UserBehavior = FilterUserBehavior.AnyUser;
            }
            else
            {
                filterPreferenceItem.UserBehavior = FilterUserBehavior.AnyUserExceptMe;
            }

            FilterDisabledMetadata disabledMetadata = metadata.OfType<FilterDisabledMetadata>().FirstOrDefault();
            TextToMatchCriteria textToMatchCriteria = matchCriteria.OfType<TextToMatchCriteria>().FirstOrDefault();

            filterPreferenceItem.Uri = filterPreference.Id;
            filterPreferenceItem.Name = filterPreference.DisplayName;
            // Missing disabled metadata means enabled.
            filterPreferenceItem.Enabled = disabledMetadata == null || !disabledMetadata.IsDisabled;
            filterPreferenceItem.MatchWholeWords = textToMatchCriteria != null && textToMatchCriteria.MatchWholeWords;
            filterPreferenceItem.TextToMatch = (textToMatchCriteria == null) ? string.Empty : textToMatchCriteria.TextToMatch;
            // MatchText is true whenever text criteria exist, even if the text is empty.
            filterPreferenceItem.MatchText = (textToMatchCriteria != null);
            filterPreferenceItem.MatchCase = textToMatchCriteria != null && textToMatchCriteria.MatchCase;
            filterPreferenceItem.UseRegex = textToMatchCriteria != null && textToMatchCriteria.IsRegex;
        }
    }
}
