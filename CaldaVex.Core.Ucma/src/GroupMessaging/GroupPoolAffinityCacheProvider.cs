/*
 * Chooses a group pool affinity cache from the set of pool addresses. One address yields a new
 * single-pool cache bound to that address. Two or more yield the shared multi-pool cache supplied
 * at construction.
 */
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// Provides implementations of <see cref="IGroupPoolAffinityCache"/>.
    /// </summary>
    internal sealed class GroupPoolAffinityCacheProvider : IGroupPoolAffinityCacheProvider
    {
        private readonly IGroupPoolAffinityCache multiPoolGroupPoolAffinityCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupPoolAffinityCacheProvider"/> class.
        /// </summary>
        /// <param name="multiPoolGroupPoolAffinityCache">The <see cref="IGroupPoolAffinityCache"/> multiple-pool implementation.</param>
        public GroupPoolAffinityCacheProvider(IGroupPoolAffinityCache multiPoolGroupPoolAffinityCache)
        {
            AssertionHelper.NotNull(multiPoolGroupPoolAffinityCache, nameof(multiPoolGroupPoolAffinityCache));

            this.multiPoolGroupPoolAffinityCache = multiPoolGroupPoolAffinityCache;
        }

        /// <inheritdoc />
        public IGroupPoolAffinityCache GetGroupPoolAffinityCache(IEnumerable<Uri> poolAddresses)
        {
            AssertionHelper.NotNull(poolAddresses, nameof(poolAddresses));

            var poolAddress = poolAddresses.FirstOrDefault();
            // A null first element is handled the same as an empty sequence, so both cases throw.
            if (poolAddress == null)
            {
                throw new ArgumentException("Cannot get group pool affinity cache when no addresses are provided", nameof(poolAddresses));
            }

            // With exactly one address, each call builds a fresh single-pool cache from that
            // address's string form. With two or more, every call returns the same shared
            // instance. The sequence may be enumerated twice here.
            if (!poolAddresses.Skip(1).Any())
            {
                return new SinglePoolGroupPoolAffinityCache(poolAddress.ToString());
            }

            return multiPoolGroupPoolAffinityCache;
        }
    }
}
