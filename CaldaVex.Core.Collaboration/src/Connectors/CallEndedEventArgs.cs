using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Provides <see cref="EventArgs"/> that describe an ended call.
    /// </summary>
    public sealed class CallEndedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new <see cref="CallEndedEventArgs"/>.
        /// </summary>
        /// <param name="callId">
        /// The ID of the call that ended.
        /// </param>
        /// <param name="endedReason">
        /// The reason why the call ended.
        /// </param>
        public CallEndedEventArgs(string callId, CallEndedReason endedReason)
        {
            // The call ID must be non-empty. The end reason is stored as given.
            AssertionHelper.NotNullOrEmpty(callId, "callId");

            CallId = callId;
            EndedReason = endedReason;
        }

        /// <summary>
        /// Gets the unique ID of the call that ended.
        /// </summary>
        public string CallId { get; }

        /// <summary>
        /// Gets the reason why the call ended.
        /// </summary>
        public CallEndedReason EndedReason { get; }
    }
}
