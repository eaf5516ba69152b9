using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes the basic state of a presentity.
    /// </summary>
    public sealed class WrappedPidfDocument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedPidfDocument"/> class.
        /// </summary>
        /// <param name="aggregatePresenceState">A <see cref="WrappedPresenceAvailability"/> value that describes the aggregate presence state of a user from various devices.</param>
        /// <param name="userName">A <see cref="string"/> value that describes the user name that is associated with the basic state.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> is <see langword="null" />.</exception>
        public WrappedPidfDocument(WrappedPresenceAvailability aggregatePresenceState, string userName)
        {
            // Only the user name is checked, and an empty string is allowed.
            AssertionHelper.NotNull(userName, nameof(userName));

            // The availability is stored under a property named AggregatePresenceState.
            this.AggregatePresenceState = aggregatePresenceState;
            this.UserName = userName;
        }

        /// <summary>
        /// Gets a <see cref="WrappedPresenceAvailability"/> value that describes the aggregate presence state of a user from various devices.
        /// </summary>
        public WrappedPresenceAvailability AggregatePresenceState { get; }

        /// <summary>
        /// Gets the user name that is associated with the basic state.
        /// </summary>
        public string UserName { get; }
    }
}
