/*
 * Translates between the group settings stored in presence categories and the group preference
 * model. One overload turns a stored setting, plus an optional read-position update, into a
 * GroupPreference with metadata. Another builds a fresh GroupSetting from a
 * SaveableGroupPreference, stamped with the injected timestamp provider's UTC time. The remaining
 * two build a GroupUpdateSetting that records a last-read message ID, and they accept only
 * PersistentGroupMessageId values.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.GroupMessaging;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal sealed class GroupPreferenceConverter : IGroupPreferenceConverter
    {
        private readonly ITimestampProvider timestampProvider;

        public GroupPreferenceConverter(ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            this.timestampProvider = timestampProvider;
        }

        public IGroupPreference Convert(IGroupSetting groupSetting, IGroupUpdateSetting groupUpdateSetting, IOrderingIdProvider messageOrderingIdProvider)
        {
            AssertionHelper.NotNull(groupSetting, "groupSetting");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");

            var metadatas = new List<Collaboration.Model.Groups.IGroupMetadata>();

            // The URL is normalized and validated as a group chat ID before use; the name check
            // below compares against this normalized form.
            var normalizedUrl = ChatIdHelper.NormalizeAndValidate(groupSetting.Url, ChatType.Group);
            var name = groupSetting.Name;
            var environment = groupSetting.PoolName;

            // Name is weird as it is sent through X-MS-RoomName but this isn't what we want to use as the name.
            // We need to use the name in the URL, but only if we haven't got the presence version.
            if (!string.IsNullOrEmpty(name) && !string.Equals(normalizedUrl, name, StringComparison.OrdinalIgnoreCase))
                metadatas.Add(new NameMetadata(name));

            if (!string.IsNullOrEmpty(environment))
                metadatas.Add(new EnvironmentMetadata(environment));

            // groupUpdateSetting may be null. A last-read marker is added only when it is present
            // and its MessageId is positive, so MessageId 0 produces no LastReadMessageMetadata.
            // Each marker added consumes a new ordering ID from the provider.
            if (groupUpdateSetting != null && groupUpdateSetting.MessageId > 0)
            {
                var lastReadMessageId = new PersistentGroupMessageId(groupUpdateSetting.MessageId, messageOrderingIdProvider.GetNextOrderingId(), new DateTimeOffset(groupUpdateSetting.PublishTime));
                metadatas.Add(new LastReadMessageMetadata(lastReadMessageId));
            }

            return new GroupPreference(normalizedUrl, metadatas);
        }

        public IGroupSetting Convert(SaveableGroupPreference saveableGroupPreference, IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator, Uri groupChatPoolUri, string groupChatPoolName)
        {
            AssertionHelper.NotNull(saveableGroupPreference, "saveableGroupPreference");
            AssertionHelper.NotNull(instanceIdGenerator, "instanceIdGenerator");
            AssertionHelper.NotNull(groupChatPoolUri, "groupChatPoolUri");
            AssertionHelper.NotNull(groupChatPoolName, "groupChatPoolName");

            // Produces a brand-new setting with a new instance ID from the generator, version 0
            // and the current UTC publish time. The preference's Id is stored as the URL, the
            // setting value is 0, and the pool URI is stored in absolute form.
            return new GroupSetting(instanceIdGenerator.GenerateInstanceId(), 0, this.timestampProvider.GetUtcTimestamp(), saveableGroupPreference.Id, saveableGroupPreference.Name, 0, groupChatPoolName, groupChatPoolUri.AbsoluteUri);
        }

        public IGroupUpdateSetting Convert(IGroupSetting groupSetting, IMessageId lastReadId)
        {
            AssertionHelper.NotNull(groupSetting, "groupSetting");
            // The cast below depends on this check that lastReadId is a PersistentGroupMessageId.
            AssertionHelper.OfType(lastReadId, typeof(PersistentGroupMessageId), "lastReadId");

            var lastPresenceReadId = (PersistentGroupMessageId)lastReadId;
            // Keeps the group setting's instance ID, version and URL, and takes the publish time
            // (as UTC) and the message ID from the last-read ID.
            return new GroupUpdateSetting(groupSetting.InstanceId, groupSetting.Version, lastPresenceReadId.Timestamp.UtcDateTime, groupSetting.Url, lastPresenceReadId.MessageId);
        }

        public IGroupUpdateSetting Convert(IGroupUpdateSetting groupUpdateSetting, IMessageId lastReadId)
        {
            AssertionHelper.NotNull(groupUpdateSetting, "groupUpdateSetting");
            AssertionHelper.OfType(lastReadId, typeof(PersistentGroupMessageId), "lastReadId");

            var lastPresenceReadId = (PersistentGroupMessageId)lastReadId;
            // Works like the overload above, but starts from an existing update setting and clamps
            // the message ID to at least 0, so a last-read message ID of -5 is stored as 0.
            return new GroupUpdateSetting(groupUpdateSetting.InstanceId, groupUpdateSetting.Version, lastPresenceReadId.Timestamp.UtcDateTime, groupUpdateSetting.Url, Math.Max(lastPresenceReadId.MessageId, 0));
        }
    }
}
