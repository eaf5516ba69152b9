using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Presence;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    /// <summary>
    /// Represents the implementation of the <see cref="IPresenceCategorySettingCachePolicy{TKey,TPresenceCategorySetting}"/> interface for <see cref="IFilterSetting"/> instances.
    /// </summary>
    internal sealed class FilterPresenceCategorySettingCachePolicy : IPresenceCategorySettingCachePolicy<string, IFilterSetting>
    {
        /// <inheritdoc />
        public string GetKey(IFilterSetting value)
        {
            // Upper-casing makes "abc" and "ABC" share one cache key, so two settings with these
            // IDs replace each other.
            AssertionHelper.NotNull(value, nameof(value));

            // Filter IDs are considered case-insensitive.
            return value.FilterId.ToUpperInvariant();
        }

        /// <inheritdoc />
        public IFilterSetting SelectPreferredCategory(IFilterSetting value1, IFilterSetting value2)
        {
            AssertionHelper.NotNull(value1, nameof(value1));
            AssertionHelper.NotNull(value2, nameof(value2));

            // Select the category with the later publish time as the preferred category, as this should be the most recent one.
            return value1.PublishTime.CompareTo(value2.PublishTime) <= 0 ? value2 : value1;
        }
    }
}
