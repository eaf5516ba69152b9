using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    /// <summary>
    /// Caches invitation settings keyed by pool, so only one setting per pool is kept.
    /// </summary>
    internal sealed class InvitationPresenceCategorySettingCachePolicy : IPresenceCategorySettingCachePolicy<string, IGroupInvitationSetting>
    {
        public string GetKey(IGroupInvitationSetting value)
        {
            AssertionHelper.NotNull(value, "value");

            return value.Pool;
        }

        public IGroupInvitationSetting SelectPreferredCategory(IGroupInvitationSetting value1, IGroupInvitationSetting value2)
        {
            AssertionHelper.NotNull(value1, "value1");
            AssertionHelper.NotNull(value2, "value2");

            // Although it's ideal to compare based on versions, the versions of presence categories
            // stored at different endpoint (that is, own vs. our) can have different versions, although
            // content is actually the same. Hence, using the published time as of the category as a means to compare versions.

            return value1.PublishTime > value2.PublishTime ? value1 : value2;
        }
    }
}
