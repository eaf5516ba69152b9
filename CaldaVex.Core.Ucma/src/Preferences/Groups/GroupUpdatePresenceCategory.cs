/*
 * Handles "roomUpdate" presence categories, which pair a group URL with a message id. The factory
 * writes a setting as a property list of url, msgid and a fixed format version, and passes it to
 * the base factory together with the category name. The parser reads url and msgid back into a
 * GroupUpdateSetting, logging known failures and returning null for them. The cache policy keys
 * settings by the normalized group ID and prefers the higher message id. GroupUpdateSetting is the
 * immutable value that the parser creates and the policy compares.
 */
namespace CaldaVex.Core.Ucma.Preferences.Groups {
    using System;
    using Collaboration.Model;
    using Common.Collections;
    using Common.Logging;
    using Common.Runtime;
    using Common.Utilities;
    using Presence;
    using Wrappers.Collaboration.Presence;

    internal sealed class GroupUpdatePresenceCategoryFactory : AbstractPreferencesPresenceCategoryFactory<IGroupUpdateSetting> {
        private const string CategoryName = "roomUpdate";
        /// <summary>
        /// This is written under "ver" with every serialized setting, but the parser below does not
        /// read it back.
        /// </summary>
        private const string FormatVersion = "0.3";

        public GroupUpdatePresenceCategoryFactory(IPropertyListSerializer propertyListSerializer, IWrappedPresenceCategoryFactory presenceCategoryFactory) : base(CategoryName, propertyListSerializer, presenceCategoryFactory) {
        }

        /// <summary>
        /// The keys written here must match the ones GroupUpdatePresenceCategoryParser reads ("url"
        /// and "msgid"), or a published category cannot be parsed back.
        /// </summary>
        protected override IPropertyList Serialize(IGroupUpdateSetting presenceCategorySetting) {
            AssertionHelper.NotNull(presenceCategorySetting, nameof(presenceCategorySetting));

            PropertyList propertyList = new PropertyList();
            propertyList.Add("url", presenceCategorySetting.Url);
            propertyList.Add("msgid", presenceCategorySetting.MessageId);
            propertyList.Add("ver", FormatVersion);
            return propertyList;
        }
    }

    internal sealed class GroupUpdatePresenceCategoryParser : IPresenceCategoryParser<IGroupUpdateSetting> {
        private readonly IPropertyListSerializer propertyListSerializer;

        public GroupUpdatePresenceCategoryParser(IPropertyListSerializer propertyListSerializer) {
            AssertionHelper.NotNull(propertyListSerializer, nameof(propertyListSerializer));

            this.propertyListSerializer = propertyListSerializer;
        }

        /// <summary>
        /// The parser follows the same pattern as the factory in reverse. The XML is built outside
        /// the try so it can be logged, the three listed exception types become a logged error and
        /// a null result, and all other exceptions propagate.
        /// </summary>
        public IGroupUpdateSetting Parse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata) {
            AssertionHelper.NotNull(presenceCategoryWithMetadata, nameof(presenceCategoryWithMetadata));

            string innerXml = presenceCategoryWithMetadata.CreateInnerDataXml();

            try {
                IPropertyList presenceCategory = propertyListSerializer.Deserialize(innerXml);
                string url = presenceCategory.GetString("url");
                // Despite the local name, this holds the message id and is passed as messageId.
                // The category's own Version is passed separately, two arguments earlier.
                long version = presenceCategory.GetLong("msgid");
                return new GroupUpdateSetting(
                    presenceCategoryWithMetadata.InstanceId,
                    presenceCategoryWithMetadata.Version,
                    presenceCategoryWithMetadata.PublishTime.CoerceToUtc(),
                    url,
                    version);
            } catch (InvalidOperationException e) {
                Logger.Error("Failed to deserialize presence category with name '{0}' and content '{1}' into a group update setting.", e, presenceCategoryWithMetadata.Name, innerXml);
            } catch (System.Configuration.SettingsPropertyNotFoundException e) {
                Logger.Error("Failed to create group update setting from presence category with name '{0}' and content '{1}'.", e, presenceCategoryWithMetadata.Name, innerXml);
            } catch (InvalidCastException e) {
                Logger.Error("Failed to create group update setting from presence category with name '{0}' and content '{1}'.", e, presenceCategoryWithMetadata.Name, innerXml);
            }

            return null;
        }

        public bool CanParse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata) {
            // The literal matches CategoryName in the factory and is compared ordinally. A null
            // category returns false.
            return presenceCategoryWithMetadata != null && presenceCategoryWithMetadata.Name.Equals("roomUpdate", StringComparison.Ordinal);
        }
    }

    internal sealed class GroupUpdatePresenceCategorySettingCachePolicy : IPresenceCategorySettingCachePolicy<string, IGroupUpdateSetting> {
        /// <summary>
        /// The key is the URL after group-ID normalization and validation. An invalid URL is
        /// rethrown as an ArgumentException naming the URL, with the original as its inner
        /// exception.
        /// </summary>
        public string GetKey(IGroupUpdateSetting value) {
            AssertionHelper.NotNull(value, nameof(value));

            try {
                return ChatIdHelper.NormalizeAndValidate(value.Url, ChatType.Group);
            } catch (ArgumentException e) {
                throw new ArgumentException("Group update setting ID '" + value.Url + "' is not a valid group ID. See the inner exception for details.", e);
            }
        }

        public IGroupUpdateSetting SelectPreferredCategory(IGroupUpdateSetting value1, IGroupUpdateSetting value2) {
            AssertionHelper.NotNull(value1, nameof(value1));
            AssertionHelper.NotNull(value2, nameof(value2));

            // Preference goes by message id, not publish time, and a tie returns value2. For
            // example, ids 41 and 42 yield the setting with 42, and 42 against 42 yields value2.
            if (value1.MessageId.CompareTo(value2.MessageId) <= 0) {
                return value2;
            }

            return value1;
        }
    }
    
    /// <summary>
    /// The value object holds a required URL, which throws on null, and a message id, on top of the
    /// instance id, version and publish time kept by the base class.
    /// </summary>
    internal sealed class GroupUpdateSetting : PresenceCategorySetting, IGroupUpdateSetting {
        public GroupUpdateSetting(long instanceId, long version, DateTime publishTime, string url, long messageId) : base(instanceId, version, publishTime) {
            AssertionHelper.NotNull(url, nameof(url));
            Url = url;
            MessageId = messageId;
        }

        public string Url { get; }
        public long MessageId { get; }

        /// <summary>
        /// Equality compares the URL ordinally, the message id and the instance id. Version and
        /// publish time are ignored, so two publications of the same instance with the same URL and
        /// message id are equal.
        /// </summary>
        public bool Equals(IGroupUpdateSetting other) {
            return other != null
                   && Url.Equals(other.Url, StringComparison.Ordinal)
                   && MessageId.Equals(other.MessageId)
                   && InstanceId.Equals(other.InstanceId);
        }

        /// <summary>
        /// An object that is not an IGroupUpdateSetting becomes null here, so Equals returns false
        /// for it.
        /// </summary>
        public override bool Equals(object obj) {
            IGroupUpdateSetting setting = obj as IGroupUpdateSetting;
            return Equals(setting);
        }

        /// <summary>
        /// The hash uses the same three fields as Equals, which keeps it consistent with equality.
        /// </summary>
        public override int GetHashCode() {
            return new HashCodeBuilder()
                .AddItems(InstanceId, Url, MessageId)
                .Result;
        }

        public override string ToString() {
            return string.Format("[GroupUpdateSetting: InstanceID='{0}', Version='{1}', PublishTime='{2}', Url='{3}', MessageID='{4}']", InstanceId, Version, PublishTime, Url, MessageId);
        }
    }
}
