using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// Represents a group pool affinity address resolver that does not perform resolution.
    /// </summary>
    /// <remarks>Allows the use of <see cref="IGroupPoolAffinityAddressResolver"/> objects without them being resolved.</remarks>
    internal sealed class DisabledGroupPoolAffinityAddressResolver : IGroupPoolAffinityAddressResolver
    {
        #region IDisposable Members

        /// <summary>
        /// Dispose of resources.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
        #region IGroupPoolAffinityAddressResolver Members

        /// <summary>
        /// Gets the pool address of a group.
        /// </summary>
        /// <param name="groupId">Group ID to get the pool address for.</param>
        /// <returns>Task with result containing the pool address.</returns>
        /// <exception cref="NotSupportedException">Current object does not support this method.</exception>
        public Task<string> GetPoolAddressAsync(string groupId)
        {
            // Throws on every call and returns no task, so the exception reaches the caller
            // directly instead of through an awaited task. Dispose does nothing because this
            // resolver holds no state.
            throw new NotSupportedException("Cannot get a pool address for a group as group messaging is disabled.");
        }

        #endregion
    }
}
