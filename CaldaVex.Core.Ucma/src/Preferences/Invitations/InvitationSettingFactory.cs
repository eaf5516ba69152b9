/*
 * Creates group invitation settings stamped with the current UTC time from the injected provider.
 * One overload starts a new setting with a fresh instance id and version 0. The other derives a
 * setting from an existing one, updating the last read id and pool.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal sealed class InvitationSettingFactory : IInvitationSettingFactory
    {
        private readonly ITimestampProvider timestampProvider;

        public InvitationSettingFactory(ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");

            this.timestampProvider = timestampProvider;
        }

        public IGroupInvitationSetting CreateInvitationSetting(int firstReadId, int lastReadId, string pool, IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator)
        {
            AssertionHelper.NotNull(pool, "pool");
            AssertionHelper.NotNull(instanceIdGenerator, "instanceIdGenerator");

            // Note the argument order: lastReadId goes before firstReadId in the constructor.
            // Version starts at 0.
            return new GroupInvitationSetting(instanceIdGenerator.GenerateInstanceId(), 0, timestampProvider.GetUtcTimestamp(), lastReadId, firstReadId, pool);
        }

        public IGroupInvitationSetting CreateInvitationSetting(IGroupInvitationSetting groupInvitationSetting, int lastReadId, string pool)
        {
            AssertionHelper.NotNull(groupInvitationSetting, "groupInvitationSetting");
            AssertionHelper.NotNull(pool, "pool");

            // Keeps the instance id, version and FirstId of the existing setting, but takes a new
            // timestamp. A fresh PublishTime is what lets
            // InvitationPresenceCategorySettingCachePolicy prefer this setting over the older one
            // for the same pool.
            return new GroupInvitationSetting(groupInvitationSetting.InstanceId, groupInvitationSetting.Version, timestampProvider.GetUtcTimestamp(), lastReadId, groupInvitationSetting.FirstId, pool);
        }
    }
}
