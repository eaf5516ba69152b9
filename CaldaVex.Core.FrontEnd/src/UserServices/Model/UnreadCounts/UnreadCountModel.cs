namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    /// Counts the unread messages of one messages model (a conversation or a filter). A message is
    /// unread when it was received, not sent by the local user, newer than the last message marked
    /// as read in this session and newer than the last message read before the session began.
    /// Every change of the count raises UnreadCountChanged once, with its reason.
    /// </summary>
    /// <typeparam name="TMessage">The type of the items of the messages model.</typeparam>
    /// <typeparam name="TState">The type of the state of the messages model.</typeparam>
    internal sealed class UnreadCountModel<TMessage, TState> : IConversationUnreadCountModel
    {
        private readonly IMessagesModel<TMessage, TState> messagesModel;
        private readonly IMessageSelector<TMessage> messageSelector;
        private readonly ISessionStateModel sessionStateModel;
        private readonly Func<IEnumerable<ConversationMessageItem>, IEnumerable<string>> getMatchedFilterIds;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Unread Count Model");
        private long lastReadMessageId = long.MinValue;
        private IMessageId initialLastReadMessageId;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnreadCountModel{TMessage, TState}"/> class.
        /// </summary>
        /// <param name="messagesModel">The messages to count.</param>
        /// <param name="messageSelector">Gets the conversation message of an item.</param>
        /// <param name="sessionStateModel">The state of the session, which names the local user.</param>
        /// <param name="getMatchedFilterIds">Gets the IDs of the filters that new unread messages of this model match (the filter itself for a filter model).</param>
        public UnreadCountModel(IMessagesModel<TMessage, TState> messagesModel, IMessageSelector<TMessage> messageSelector, ISessionStateModel sessionStateModel, Func<IEnumerable<ConversationMessageItem>, IEnumerable<string>> getMatchedFilterIds)
        {
            AssertionHelper.NotNull(messagesModel, nameof(messagesModel));
            AssertionHelper.NotNull(messageSelector, nameof(messageSelector));
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(getMatchedFilterIds, nameof(getMatchedFilterIds));

            this.messagesModel = messagesModel;
            this.messageSelector = messageSelector;
            this.sessionStateModel = sessionStateModel;
            this.getMatchedFilterIds = getMatchedFilterIds;
            this.UnreadCount = this.CountUnreadMessages();
            this.messagesModel.MessagesChanged += this.OnMessagesChanged;
        }

        /// <inheritdoc />
        public event EventHandler<UnreadCountChangedEventArgs> UnreadCountChanged;

        /// <inheritdoc />
        public string Id => this.messagesModel.Id;

        /// <inheritdoc />
        public int UnreadCount { get; private set; }

        /// <inheritdoc />
        public void MarkAsRead(long lastReadMessageId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot mark messages as read as the unread count model is disposed.");

            if (lastReadMessageId <= this.lastReadMessageId)
            {
                Logger.Verbose("Ignoring marking '{0}' as read up to message '{1}' as messages up to '{2}' are already read.", this.Id, lastReadMessageId, this.lastReadMessageId);
                return;
            }

            this.lastReadMessageId = lastReadMessageId;
            this.UpdateUnreadCount(UnreadCountChangeReason.MarkedAsRead, false, Enumerable.Empty<string>());
        }

        /// <inheritdoc />
        public void SetInitialLastReadMessageId(IMessageId lastReadMessageId)
        {
            AssertionHelper.NotNull(lastReadMessageId, nameof(lastReadMessageId));
            this.disposalFlag.AssertNotDisposed("Cannot set the last read message as the unread count model is disposed.");

            this.initialLastReadMessageId = lastReadMessageId;
            this.UpdateUnreadCount(UnreadCountChangeReason.MarkedAsRead, false, Enumerable.Empty<string>());
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (this.disposalFlag.TrySet())
            {
                this.messagesModel.MessagesChanged -= this.OnMessagesChanged;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Unread Count Model: ID='{this.Id}', Unread Count='{this.UnreadCount}']";
        }

        private static UnreadCountChangeReason GetChangeReason(MessagesChangeReason messagesChangeReason)
        {
            switch (messagesChangeReason)
            {
                case MessagesChangeReason.Unspecified:
                case MessagesChangeReason.MessagesReceived:
                    return UnreadCountChangeReason.NewMessage;
                case MessagesChangeReason.HistoryLoaded:
                case MessagesChangeReason.MoreHistoryLoaded:
                    return UnreadCountChangeReason.HistoryLoaded;
                default:
                    return UnreadCountChangeReason.Other;
            }
        }

        private bool IsUnread(ConversationMessageItem item)
        {
            return item.MessageOrigin != MessageOrigin.Sent
                && item.MessageId > this.lastReadMessageId
                && !string.Equals(item.Message.SenderId, this.sessionStateModel.LocalUserId, StringComparison.OrdinalIgnoreCase)
                && (this.initialLastReadMessageId == null || item.Message.Id == null || item.Message.Id.CompareTo(this.initialLastReadMessageId) > 0);
        }

        private int CountUnreadMessages()
        {
            return this.messagesModel.GetMessages().Select(this.messageSelector.GetMessage).Count(this.IsUnread);
        }

        private void UpdateUnreadCount(UnreadCountChangeReason changeReason, bool isAlert, IEnumerable<string> matchedFilterIds)
        {
            var unreadCount = this.CountUnreadMessages();
            if (unreadCount == this.UnreadCount)
            {
                return;
            }

            this.UnreadCount = unreadCount;
            Logger.Verbose("Unread count of '{0}' changed to '{1}' with reason '{2}'.", this.Id, unreadCount, changeReason);
            this.SafeRaise(ref this.UnreadCountChanged, new UnreadCountChangedEventArgs(this.Id, changeReason, isAlert, changeReason == UnreadCountChangeReason.NewMessage ? matchedFilterIds : Enumerable.Empty<string>()));
        }

        private void OnMessagesChanged(object sender, MessagesChangedEventArgs<TMessage> messagesChangedEventArgs)
        {
            var unreadMessages = messagesChangedEventArgs.MessagesAdded.Select(this.messageSelector.GetMessage).Where(this.IsUnread).ToList();
            var isAlert = unreadMessages.Any(item => item.Message.Content != null && item.Message.Content.IsAlert);
            this.UpdateUnreadCount(GetChangeReason(messagesChangedEventArgs.ChangeReason), isAlert, this.getMatchedFilterIds(unreadMessages));
        }
    }
}
