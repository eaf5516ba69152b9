using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Concurrent;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// Provides an in-memory implementation of <see cref="IGroupPoolAffinityCache"/> for use in multi-pool topologies.
    /// </summary>
    internal sealed class MultiPoolGroupPoolAffinityCache : IGroupPoolAffinityCache
    {
        private readonly ConcurrentDictionary<string, string> cache;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPoolGroupPoolAffinityCache"/> class.
        /// </summary>
        public MultiPoolGroupPoolAffinityCache()
        {
            // Group IDs are compared case-insensitively, so IDs that differ only in letter case
            // share one entry.
            cache = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public string GetPoolAddress(string groupId)
        {
            AssertionHelper.NotNullOrEmpty(groupId, nameof(groupId));

            string poolAddress;
            if (!cache.TryGetValue(groupId, out poolAddress))
            {
                // A null return means the group has not been mapped yet. The caller must resolve
                // the pool some other way and then call SetPoolAddress.
                return null;
            }

            return poolAddress;
        }

        /// <inheritdoc />
        public void SetPoolAddress(string groupId, string poolAddress)
        {
            AssertionHelper.NotNullOrEmpty(groupId, nameof(groupId));
            AssertionHelper.NotNullOrEmpty(poolAddress, nameof(poolAddress));

            // The latest address stored for a group replaces any earlier one. A later call with a
            // different pool overwrites it.
            cache[groupId] = poolAddress;
        }
    }
}
