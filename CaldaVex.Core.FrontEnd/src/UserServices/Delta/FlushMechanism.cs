using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta
{
    /// <summary>
    /// Defines the mechanisms that the front-end can use to indicate push-responses.
    /// A flush-mechanism takes advantage of the <see cref="DeltaChangedEventArgs{T}"/>.
    /// </summary>
    [Flags]
    internal enum FlushMechanism
    {
        /// <summary>
        /// There is no flush-mechanism, which means any changes that are made will not result in a push.
        /// </summary>
        None = 0,

        /// <summary>
        /// Push responses are prepared on a change.
        /// </summary>
        Push = 1 << 0,

        /// <summary>
        /// Persistent responses are prepared on a change.
        /// </summary>
        Persistent = 1 << 1,
    }
}
