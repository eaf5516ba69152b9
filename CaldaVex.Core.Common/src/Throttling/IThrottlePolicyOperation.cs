namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// An operation begun under a throttle policy.
    /// </summary>
    public interface IThrottlePolicyOperation
    {
        /// <summary>
        /// Gets a value indicating whether the policy refused the operation; a refused operation must not go ahead.
        /// </summary>
        bool IsRejected { get; }

        /// <summary>
        /// Tells the policy the operation has ended, giving back its place; calls after the first, and calls on a
        /// refused operation, have no effect.
        /// </summary>
        void EndOperation();
    }
}
