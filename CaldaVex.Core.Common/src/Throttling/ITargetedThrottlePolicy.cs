using System;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// A throttle policy that counts the operations on each target apart.
    /// </summary>
    public interface ITargetedThrottlePolicy : IThrottlePolicy
    {
        /// <summary>
        /// Begins an operation on <paramref name="target"/> if the policy allows one more on it.
        /// </summary>
        /// <param name="target">The target, compared without regard to case.</param>
        /// <returns>The operation; <see cref="IThrottlePolicyOperation.IsRejected"/> tells whether it was refused.</returns>
        /// <exception cref="ObjectDisposedException">Thrown if the policy has been disposed.</exception>
        IThrottlePolicyOperation TryBeginOperation(string target);
    }
}
