using System;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// A throttle policy that counts all operations together.
    /// </summary>
    public interface IUntargetedThrottlePolicy : IThrottlePolicy
    {
        /// <summary>
        /// Begins an operation if the policy allows one more.
        /// </summary>
        /// <returns>The operation; <see cref="IThrottlePolicyOperation.IsRejected"/> tells whether it was refused.</returns>
        /// <exception cref="ObjectDisposedException">Thrown if the policy has been disposed.</exception>
        IThrottlePolicyOperation TryBeginOperation();
    }
}
