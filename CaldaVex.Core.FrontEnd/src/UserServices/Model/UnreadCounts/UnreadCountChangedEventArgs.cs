namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Raised when the unread count of a chat changes: why, whether a message that alerts the user
    /// caused it, and which filters the new messages matched.
    /// </summary>
    internal sealed class UnreadCountChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnreadCountChangedEventArgs"/> class.
        /// </summary>
        /// <param name="modelId">The ID of the chat.</param>
        /// <param name="changeReason">Why the unread count changed.</param>
        /// <param name="isAlert">Whether a message that alerts the user caused the change.</param>
        /// <param name="matchedFilterIds">The IDs of the filters the new messages matched.</param>
        public UnreadCountChangedEventArgs(string modelId, UnreadCountChangeReason changeReason, bool isAlert, IEnumerable<string> matchedFilterIds)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(matchedFilterIds, nameof(matchedFilterIds));

            this.ModelId = modelId;
            this.ChangeReason = changeReason;
            this.IsAlert = isAlert;
            this.MatchedFilterIds = matchedFilterIds.ToList();
        }

        /// <summary>
        /// Gets the ID of the chat.
        /// </summary>
        public string ModelId { get; }

        /// <summary>
        /// Gets why the unread count changed.
        /// </summary>
        public UnreadCountChangeReason ChangeReason { get; }

        /// <summary>
        /// Gets a value indicating whether a message that alerts the user caused the change.
        /// </summary>
        public bool IsAlert { get; }

        /// <summary>
        /// Gets the IDs of the filters the new messages matched.
        /// </summary>
        public IEnumerable<string> MatchedFilterIds { get; }
    }
}
