using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Provides <see cref="EventArgs"/> that describe a call answer receipt.
    /// </summary>
    public sealed class CallAnswerReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new <see cref="CallAnswerReceivedEventArgs"/>.
        /// </summary>
        /// <param name="callId">
        /// The ID of the call which has received an answer.
        /// </param>
        /// <param name="answer">
        /// The call answer.
        /// </param>
        public CallAnswerReceivedEventArgs(string callId, string answer)
        {
            // Both the call ID and the answer payload must be non-empty.
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(answer, "answer");

            CallId = callId;
            Answer = answer;
        }

        /// <summary>
        /// Gets the unique ID of the call which has received an answer.
        /// </summary>
        public string CallId { get; }

        /// <summary>
        /// Gets the underlying call answer.
        /// </summary>
        public string Answer { get; }
    }
}
