/*
 * Turns "roomSetting" presence categories into group-setting objects, and decides how cached group
 * settings are keyed and which of two competing settings is kept. The parser deserializes the
 * category's inner XML into a property list and builds a GroupSetting from five named properties
 * plus the category's instance id, version and UTC publish time. The cache policy keys each
 * setting by the normalized group ID taken from its URL and prefers the more recently published of
 * two settings.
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

    internal sealed class GroupSettingPresenceCategoryParser : IPresenceCategoryParser<IGroupSetting> {
        private readonly IPropertyListSerializer propertyListSerializer;

        public GroupSettingPresenceCategoryParser(IPropertyListSerializer propertyListSerializer) {
            AssertionHelper.NotNull(propertyListSerializer, nameof(propertyListSerializer));

            this.propertyListSerializer = propertyListSerializer;
        }

        /// <summary>
        /// The inner XML is built before the try block so the raw content can go into the error
        /// logs. The three caught exception types are logged with the category name and XML, and
        /// null is returned instead of a setting. Any other exception reaches the caller.
        /// </summary>
        public IGroupSetting Parse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata) {
            AssertionHelper.NotNull(presenceCategoryWithMetadata, nameof(presenceCategoryWithMetadata));

            string innerXml = presenceCategoryWithMetadata.CreateInnerDataXml();

            try {
                IPropertyList propertyList = propertyListSerializer.Deserialize(innerXml);
                string url = propertyList.GetString("url");
                string name = propertyList.GetString("name");
                // This is read as an integer, unlike the string properties around it.
                int setting = propertyList.GetInteger("setting");
                string poolName = propertyList.GetString("poolName");
                string poolUri = propertyList.GetString("poolUri");
                // The publish time is coerced to UTC so that SelectPreferredCategory compares
                // times on one basis.
                return new GroupSetting(
                    presenceCategoryWithMetadata.InstanceId,
                    presenceCategoryWithMetadata.Version,
                    presenceCategoryWithMetadata.PublishTime.CoerceToUtc(),
                    url,
                    name,
                    setting,
                    poolName,
                    poolUri);
            } catch (InvalidOperationException e) {
                Logger.Error("Failed to deserialize presence category with name '{0}' and content '{1}' into a group setting.", e, presenceCategoryWithMetadata.Name, innerXml);
            } catch (System.Configuration.SettingsPropertyNotFoundException e) {
                Logger.Error("Failed to create group setting from presence category with name '{0}' and content '{1}'.", e, presenceCategoryWithMetadata.Name, innerXml);
            } catch (InvalidCastException e) {
                Logger.Error("Failed to create group setting from presence category with name '{0}' and content '{1}'.", e, presenceCategoryWithMetadata.Name, innerXml);
            }

            return null;
        }

        public bool CanParse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata) {
            // A null category gives false rather than an exception. The name match is ordinal and
            // case-sensitive, so only the exact "roomSetting" is accepted.
            return presenceCategoryWithMetadata != null && presenceCategoryWithMetadata.Name.Equals("roomSetting", StringComparison.Ordinal);
        }
    }

    internal sealed class GroupSettingPresenceCategorySettingCachePolicy : IPresenceCategorySettingCachePolicy<string, IGroupSetting> {
        /// <summary>
        /// The key is the URL after group-ID normalization and validation, so settings whose URLs
        /// normalize to the same ID share one cache entry. A validation failure is rethrown as an
        /// ArgumentException that names the URL and keeps the original as its inner exception.
        /// </summary>
        public string GetKey(IGroupSetting value) {
            AssertionHelper.NotNull(value, nameof(value));

            try {
                return ChatIdHelper.NormalizeAndValidate(value.Url, ChatType.Group);
            } catch (ArgumentException e) {
                throw new ArgumentException("Group setting ID '" + value.Url + "' is not a valid group ID. See the inner exception for details.", e);
            }
        }

        public IGroupSetting SelectPreferredCategory(IGroupSetting value1, IGroupSetting value2) {
            AssertionHelper.NotNull(value1, nameof(value1));
            AssertionHelper.NotNull(value2, nameof(value2));

            // On equal publish times this returns value2, so a tie goes to the second argument.
            // For example, two settings published at the same instant yield value2, and value1
            // wins only when it is strictly later.
            if (value1.PublishTime.CompareTo(value2.PublishTime) <= 0) {
                return value2;
            }

            return value1;
        }
    }
}
