using System;
using System.Configuration;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Presence;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    /// <summary>
    /// Provides an SfB-specific filter implementation of the <see cref="IPresenceCategoryParser{TPresenceCategorySetting}"/> interface.
    /// </summary>
    internal sealed class FilterPresenceCategoryParser : IPresenceCategoryParser<IFilterSetting>
    {
        private readonly IPropertyListSerializer propertyListSerializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterPresenceCategoryParser" /> class.
        /// </summary>
        /// <param name="propertyListSerializer">The generic property list serializer, used as the basis for property lists as used by SfB.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="propertyListSerializer"/> is <c>null</c>.</exception>
        public FilterPresenceCategoryParser(IPropertyListSerializer propertyListSerializer)
        {
            AssertionHelper.NotNull(propertyListSerializer, nameof(propertyListSerializer));

            this.propertyListSerializer = propertyListSerializer;
        }

        /// <inheritdoc />
        public IFilterSetting Parse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata)
        {
            AssertionHelper.NotNull(presenceCategoryWithMetadata, nameof(presenceCategoryWithMetadata));

            string rawPresenceData = presenceCategoryWithMetadata.CreateInnerDataXml();

            // Skype for Business filter settings are encapsulated inside an XML payload, within the presence category payload.
            try
            {
                IPropertyList propertyList = this.propertyListSerializer.Deserialize(rawPresenceData);
                // A missing key falls back to a default instead of throwing, so the defaults below
                // are the values a filter gets when the server omits that property.
                string filterId = propertyList.ContainsKey("filterId") ? propertyList.GetString("filterId") : string.Empty;
                long instanceId = presenceCategoryWithMetadata.InstanceId;
                long version = presenceCategoryWithMetadata.Version;
                DateTime publishTime = presenceCategoryWithMetadata.PublishTime;
                // A value of -1 marks notification settings and sender scope as absent, which
                // keeps them apart from any value the server actually sent.
                int notificationsSettings = propertyList.ContainsKey("notificationSettings") ? propertyList.GetInteger("notificationSettings") : -1;
                int filterType = propertyList.ContainsKey("type") ? propertyList.GetInteger("type") : 0;
                string name = propertyList.ContainsKey("name") ? propertyList.GetString("name") : string.Empty;
                int senderScope = propertyList.ContainsKey("senderscope") ? propertyList.GetInteger("senderscope") : -1;
                // Senders arrive as one comma-separated string; empty entries are dropped, so
                // "a,,b," yields two senders and an empty string yields none.
                var specificSenders = propertyList.ContainsKey("specificsenders") ? propertyList.GetString("specificsenders").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).AsEnumerable() : Enumerable.Empty<string>();
                // Key lookups are by exact name, and these three keys start with a capital letter
                // while the ones above do not.
                string keywords = propertyList.ContainsKey("Keywords") ? propertyList.GetString("Keywords") : string.Empty;
                // The && short-circuits, so a missing key reads as false without calling
                // GetBoolean.
                bool matchWholeWords = propertyList.ContainsKey("MatchWholeWords") && propertyList.GetBoolean("MatchWholeWords");
                bool matchAllWords = propertyList.ContainsKey("MatchAllWords") && propertyList.GetBoolean("MatchAllWords");

                return new FilterSetting(filterId, instanceId, version, publishTime, notificationsSettings, filterType, name, senderScope, specificSenders, keywords, matchWholeWords, matchAllWords);
            }
            catch (InvalidOperationException e)
            {
                // This can happen if the serialization/deserialization logic fails due to invalid data.
                Logger.Error("Failed to deserialize presence category with name '{0}' and content '{1}' into a filter setting.", e, presenceCategoryWithMetadata.Name, rawPresenceData);
            }
            catch (SettingsPropertyNotFoundException e)
            {
                // This can happen if the serialization/deserialization logic fails due to missing data properties.
                Logger.Error("Failed to create filter setting from presence category with name '{0}' and content '{1}'.", e, presenceCategoryWithMetadata.Name, rawPresenceData);
            }
            catch (InvalidCastException e)
            {
                // This can happen if the serialization/deserialization logic fails due to invalid data.
                Logger.Error("Failed to create filter setting from presence category with name '{0}' and content '{1}'.", e, presenceCategoryWithMetadata.Name, rawPresenceData);
            }

            // Only the three caught exception types turn into a null result; any other exception
            // still reaches the caller, so callers must handle both.
            return null;
        }

        /// <inheritdoc />
        public bool CanParse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata)
        {
            // The name match is ordinal and case-sensitive, so only a category named exactly
            // "filter" is parsed.
            return presenceCategoryWithMetadata != null && presenceCategoryWithMetadata.Name.Equals("filter", StringComparison.Ordinal);
        }
    }
}
