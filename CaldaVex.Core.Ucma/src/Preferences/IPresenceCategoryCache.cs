/*
 * Cache of presence category settings keyed by their long instance id. It can add or update
 * instances and remove them, and raises CacheChanged when its contents change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPresenceCategoryCache<TCacheValue> : IDisposable
        where TCacheValue : IPresenceCategorySetting
    {
        event EventHandler<PresenceCategoryCacheContentsChangedEventArgs<TCacheValue>> CacheChanged;

        /// <summary>
        /// A task that callers can await before using the cache.
        /// </summary>
        Task InitializationTask { get; }

        IReadOnlyDictionary<long, TCacheValue> Values { get; }

        Task AddOrUpdateCategoryInstancesAsync(IEnumerable<TCacheValue> categories);

        Task RemoveCategoryInstancesAsync(IEnumerable<TCacheValue> categories);
    }
}
