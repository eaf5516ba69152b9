using System;
using CaldaVex.Core.Common.Concurrency;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// An <see cref="IThrottlePolicyOperation"/> that runs its end action once.
    /// </summary>
    internal sealed class ThrottlePolicyOperation : IThrottlePolicyOperation
    {
        /// <summary>
        /// A refused operation, whose end does nothing.
        /// </summary>
        internal static readonly IThrottlePolicyOperation Rejected = new ThrottlePolicyOperation(true, null);

        private readonly ConcurrentFlag endedFlag = new ConcurrentFlag();
        private readonly Action endAction;

        internal ThrottlePolicyOperation(bool isRejected, Action endAction)
        {
            IsRejected = isRejected;
            this.endAction = endAction;
        }

        public bool IsRejected { get; }

        public void EndOperation()
        {
            if (endedFlag.TrySet())
            {
                endAction?.Invoke();
            }
        }
    }
}
