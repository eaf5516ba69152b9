namespace CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats
{
    using System;

    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

    /// <summary>
    /// Describes the arguments passed to event handler for a
    /// <see cref="IPrivateChatStateModel"/> change notification.
    /// </summary>
    internal sealed class PrivateChatStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of <see cref="PrivateChatStateChangedEventArgs"/>
        /// </summary>
        /// <param name="id">
        /// The private chat ID.
        /// </param>
        /// <param name="privateChatState">
        /// The new state of the private chat.
        /// </param>
        /// <param name="previousChatState">
        /// The previous state of the private chat.
        /// </param>
        /// <param name="stateRequestId">
        /// The request ID corresponding to the change notification, or <c>null</c> if no request ID is applicable.
        /// </param>
        public PrivateChatStateChangedEventArgs(string id, PrivateChatState privateChatState, PrivateChatState previousChatState, IRequestId stateRequestId)
        {
            // An empty ID is rejected as well as null, since subscribers use it to look up the
            // chat.
            AssertionHelper.NotNullOrEmpty(id, nameof(id));

            this.Id = id;
            this.PrivateChatState = privateChatState;
            this.PreviousChatState = previousChatState;
            // Holds the request ID given for this change, which may be null; for an Established
            // state it can still be a request the model held before, not necessarily a new one.
            this.CurrentIncomingRequestId = stateRequestId;
        }

        /// <summary>
        /// Gets the ID of the private chat.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the request ID corresponding to the state change notification.
        /// </summary>
        public IRequestId CurrentIncomingRequestId { get; }

        /// <summary>
        /// Gets the new state of the private chat.
        /// </summary>
        public PrivateChatState PrivateChatState { get; }

        /// <summary>
        /// Gets the previous state of the private chat.
        /// </summary>
        public PrivateChatState PreviousChatState { get; }
    }
}
