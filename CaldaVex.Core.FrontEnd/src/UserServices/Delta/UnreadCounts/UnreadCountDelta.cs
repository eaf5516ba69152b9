namespace CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using Model.UnreadCounts;
    using Protocol.Model.Conversation;

    /// <summary>
    /// Tracks the unsent changes of one unread count. Every change of the model collects its
    /// reason, whether it alerted and the filters it matched, and makes the count pending for both
    /// flush mechanisms; a flush sends the current count with everything collected. A delta may be
    /// given a gate that holds flushes back until the client may be told about the chat.
    /// </summary>
    internal sealed class UnreadCountDelta : IUnreadCountDelta
    {
        private readonly IUnreadCountModel unreadCountModel;
        private readonly Func<FlushMechanism, bool> canFlush;
        private readonly ISet<UnreadCountUpdateReason> pendingReasons = new HashSet<UnreadCountUpdateReason>();
        private readonly ISet<string> pendingMatchedFilters = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private bool pendingAlert;
        private FlushMechanism flushState;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnreadCountDelta"/> class.
        /// </summary>
        /// <param name="unreadCountModel">The unread count model the delta reads from.</param>
        /// <param name="canFlush">Tells whether the count may be flushed with a mechanism now.</param>
        public UnreadCountDelta(IUnreadCountModel unreadCountModel, Func<FlushMechanism, bool> canFlush)
        {
            AssertionHelper.NotNull(unreadCountModel, nameof(unreadCountModel));
            AssertionHelper.NotNull(canFlush, nameof(canFlush));

            this.unreadCountModel = unreadCountModel;
            this.canFlush = canFlush;
            // A new delta has never been sent, so its count is pending for both mechanisms.
            this.flushState = FlushMechanism.None;
            this.unreadCountModel.UnreadCountChanged += this.OnUnreadCountChanged;
        }

        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<UnreadCountChangeReason>> DeltaChanged;

        /// <inheritdoc />
        public UnreadCountUpdate Flush(FlushMechanism flushMechanism)
        {
            if (!this.canFlush(flushMechanism))
            {
                Logger.Verbose("Skipping flushing of unread count of '{0}' with mechanism '{1}' as the chat may not be flushed yet.", this.unreadCountModel.Id, flushMechanism);
                return null;
            }

            var update = DeltaUtilities.FlushDeltaProperty(
                flushMechanism,
                () => new UnreadCountUpdate(
                    this.unreadCountModel.UnreadCount,
                    this.pendingAlert,
                    this.pendingMatchedFilters.ToList(),
                    this.pendingReasons.Any() ? this.pendingReasons.ToList() : new List<UnreadCountUpdateReason> { UnreadCountUpdateReason.Other }),
                this.flushState,
                newFlushState => { this.flushState = newFlushState; },
                $"unread count of '{this.unreadCountModel.Id}'");

            // What was collected has been sent once a persistent flush happens; a push flush keeps
            // it for the persistent flush that follows when the client reconnects.
            if (update != null && flushMechanism.HasFlag(FlushMechanism.Persistent))
            {
                this.pendingReasons.Clear();
                this.pendingMatchedFilters.Clear();
                this.pendingAlert = false;
            }

            return update;
        }

        /// <inheritdoc />
        public void Revert()
        {
            this.flushState = this.flushState.RevertPersistentFlush();
        }

        /// <inheritdoc />
        public void Revert(UnreadCountUpdate unreadCountUpdate)
        {
            AssertionHelper.NotNull(unreadCountUpdate, nameof(unreadCountUpdate));

            this.pendingAlert |= unreadCountUpdate.TriggeredWithAlert;
            this.pendingMatchedFilters.UnionWith(unreadCountUpdate.MatchedFilters);
            this.pendingReasons.UnionWith(unreadCountUpdate.UnreadCountUpdateReasons);
            this.Revert();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.unreadCountModel.UnreadCountChanged -= this.OnUnreadCountChanged;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Unread Count Delta: ID='{this.unreadCountModel.Id}', Flush State='{this.flushState}']";
        }

        private static UnreadCountUpdateReason GetUpdateReason(UnreadCountChangeReason changeReason)
        {
            switch (changeReason)
            {
                case UnreadCountChangeReason.NewMessage:
                    return UnreadCountUpdateReason.NewMessage;
                case UnreadCountChangeReason.MarkedAsRead:
                    return UnreadCountUpdateReason.MarkedAsRead;
                case UnreadCountChangeReason.HistoryLoaded:
                    return UnreadCountUpdateReason.HistoryLoaded;
                default:
                    return UnreadCountUpdateReason.Other;
            }
        }

        private void OnUnreadCountChanged(object sender, UnreadCountChangedEventArgs unreadCountChangedEventArgs)
        {
            this.pendingReasons.Add(GetUpdateReason(unreadCountChangedEventArgs.ChangeReason));
            this.pendingAlert |= unreadCountChangedEventArgs.IsAlert;
            this.pendingMatchedFilters.UnionWith(unreadCountChangedEventArgs.MatchedFilterIds);
            this.flushState = FlushMechanism.None;

            this.SafeRaise(ref this.DeltaChanged, new DeltaChangedEventArgs<UnreadCountChangeReason>(this.unreadCountModel.Id, unreadCountChangedEventArgs.ChangeReason));
        }
    }
}
