/*
 * Filters a concurrent map of pending settings, keyed by instance id, down to those chosen for
 * removal.
 */
using System.Collections.Concurrent;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface ICachedPresenceCategorySettingRemovalStrategy<TCacheValue>
    {
        void FilterPresenceCategorySettingsForRemoval(ConcurrentDictionary<long, TCacheValue> pendingPresenceCategorySettingsByInstanceId);
    }
}
