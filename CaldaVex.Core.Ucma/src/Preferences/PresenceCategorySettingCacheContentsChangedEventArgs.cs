/*
 * Carries the settings added to, removed from and updated in a presence category setting cache as
 * three separate sequences, each of which must be non-null.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class PresenceCategorySettingCacheContentsChangedEventArgs<TCacheValue> :
        EventArgs where TCacheValue : IPresenceCategorySetting
    {
        public PresenceCategorySettingCacheContentsChangedEventArgs(
            IEnumerable<TCacheValue> added,
            IEnumerable<TCacheValue> removed,
            IEnumerable<TCacheValue> updated)
        {
            AssertionHelper.NotNull(added, "added");
            AssertionHelper.NotNull(removed, "removed");
            AssertionHelper.NotNull(updated, "updated");

            // The sequences are kept as the references given, so a lazily evaluated sequence is
            // enumerated each time a handler reads it.
            Added = added;
            Removed = removed;
            Updated = updated;
        }

        public IEnumerable<TCacheValue> Added { get; }

        public IEnumerable<TCacheValue> Removed { get; }

        public IEnumerable<TCacheValue> Updated { get; }
    }
}
