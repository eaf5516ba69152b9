/*
 * Reads a "roomInvitation" presence category back into a GroupInvitationSetting. CanParse filters
 * categories by name, and Parse deserializes the category's inner XML into a property list. Parse
 * then combines LastId, FirstId and Pool with the category's instance id, version and publish
 * time. Failures of known kinds are logged and give null, not an exception.
 */
using System;
using System.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Presence;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal sealed class GroupInvitationPresenceCategoryParser : IPresenceCategoryParser<IGroupInvitationSetting>
    {
        private readonly IPropertyListSerializer propertyListSerializer;

        public GroupInvitationPresenceCategoryParser(IPropertyListSerializer propertyListSerializer)
        {
            AssertionHelper.NotNull(propertyListSerializer, "propertyListSerializer");

            this.propertyListSerializer = propertyListSerializer;
        }

        public IGroupInvitationSetting Parse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata)
        {
            AssertionHelper.NotNull(presenceCategoryWithMetadata, "presenceCategoryWithMetadata");

            // Built outside the try so that each catch can log the raw content that failed.
            var innerDataXml = presenceCategoryWithMetadata.CreateInnerDataXml();

            try
            {
                var propertyList = propertyListSerializer.Deserialize(innerDataXml);

                var lastId = propertyList.GetInteger("LastId");
                var firstId = propertyList.GetInteger("FirstId");
                var pool = propertyList.GetString("Pool");

                // The constructor takes lastId before firstId, so the argument order here matters.
                return new GroupInvitationSetting(presenceCategoryWithMetadata.InstanceId, presenceCategoryWithMetadata.Version, presenceCategoryWithMetadata.PublishTime, lastId, firstId, pool);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to deserialize presence category with name '{0}' and content '{1}' into a group invitation setting.", ex, presenceCategoryWithMetadata.Name, innerDataXml);
            }
            catch (SettingsPropertyNotFoundException ex)
            {
                Logger.Error("Failed to create group invitation setting from presence category with name '{0}' and content '{1}'.", ex, presenceCategoryWithMetadata.Name, innerDataXml);
            }
            catch (InvalidCastException ex)
            {
                Logger.Error("Failed to create group invitation setting from presence category with name '{0}' and content '{1}'.", ex, presenceCategoryWithMetadata.Name, innerDataXml);
            }

            return null;
        }

        public bool CanParse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata)
        {
            // A null category gives false. The name match is ordinal, so a name differing only in
            // case is rejected.
            return
                presenceCategoryWithMetadata != null && presenceCategoryWithMetadata.Name.Equals("roomInvitation", StringComparison.Ordinal);
        }
    }
}
