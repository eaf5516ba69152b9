/*
 * Keeps the pending settings exactly as given: it checks the dictionary is not null and removes no
 * entries from it.
 */
using System.Collections.Concurrent;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class ConflictedOrInvalidCachedPresenceCategorySettingRemovalStrategy<TCacheValue> : ICachedPresenceCategorySettingRemovalStrategy<TCacheValue> where TCacheValue : IPresenceCategorySetting
    {
        public void FilterPresenceCategorySettingsForRemoval(ConcurrentDictionary<long, TCacheValue> pendingPresenceCategorySettingsByInstanceId)
        {
            AssertionHelper.NotNull(pendingPresenceCategorySettingsByInstanceId, "pendingPresenceCategorySettingsByInstanceId");
        }
    }
}
