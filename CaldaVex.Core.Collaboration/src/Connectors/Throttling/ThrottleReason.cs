using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors.Throttling
{
    /// <summary>
    ///     Represents enum with Throttle reason values.
    /// </summary>
    public enum ThrottleReason
    {
        /// <summary>
        /// No throttle reason.
        /// </summary>
        None,

        /// <summary>
        /// Requested operation throttled because content it is too long.
        /// </summary>
        ContentTooLong,

        /// <summary>
        /// Requested operation throttled because concurrent operation limit on the server is reached.
        /// </summary>
        ConcurrentOperationLimitExceeded
    }
}
