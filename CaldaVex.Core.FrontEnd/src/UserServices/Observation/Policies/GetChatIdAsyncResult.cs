/*
 * Looks up a chat's id by name and type without blocking, finishing when a router reports the id,
 * a lookup error, or 30 seconds pass. Process subscribes to the router's id and error events
 * before asking the connector, and OnComplete removes both handlers.
 */
#region Using Directives

using System;
using CaldaVex.Core.Common.Concurrency.Apm;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

#endregion

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    internal sealed class GetChatIdAsyncResult : AbstractTimeoutableAsyncResultWithResult<string>
    {
        /// <summary>
        /// A single wait shared by every instance and passed to the base; on expiry OnTimeout
        /// supplies the result.
        /// </summary>
        private static readonly TimeSpan TimeOutDuration = TimeSpan.FromSeconds(30);
        private readonly IConnector chatConnector;
        private readonly IChatEventRouter chatEventRouter;

        public GetChatIdAsyncResult(string chatName, ChatType chatType, IConnector chatConnector, IChatEventRouter chatEventRouter, AsyncCallback callback, object state)
            : base(TimeOutDuration, callback, state)
        {
            ChatName = chatName;
            ChatType = chatType;
            this.chatConnector = chatConnector;
            this.chatEventRouter = chatEventRouter;
        }

        public string ChatName { get; }
        public ChatType ChatType { get; }

        protected override void Process()
        {
            // Handlers are attached before the request so a reply raised while GetChatId is still
            // running is still seen.
            chatEventRouter.ChatIdRetrievedEventReceived += OnChatIdRetrievedEventReceived;
            chatEventRouter.ErrorEventReceived += OnErrorEventReceived;

            chatConnector.GetChatId(ChatName, ChatType);
        }

        protected override void OnComplete()
        {
            // Detaching keeps a finished lookup from reacting to later router events.
            chatEventRouter.ChatIdRetrievedEventReceived -= OnChatIdRetrievedEventReceived;
            chatEventRouter.ErrorEventReceived -= OnErrorEventReceived;
        }

        protected override string OnTimeout()
        {
            // A timed-out lookup yields null instead of an id.
            return null;
        }

        private void OnErrorEventReceived(object sender, ChatEventEventArgs<ErrorEvent> e)
        {
            // Only an error whose text exactly matches the GetChatIdFailed name ends the lookup,
            // whatever chat it concerns; other errors are ignored.
            if (string.Equals(e.ChatEvent.Error, ErrorType.GetChatIdFailed.ToString(), StringComparison.Ordinal))
            {
                Complete(synchronousResult: false);
            }
        }

        private void OnChatIdRetrievedEventReceived(object sender, ChatEventEventArgs<ChatIdRetrievedEvent> e)
        {
            ChatIdRetrievedEvent chatIdRetrievedEvent = e.ChatEvent;
            // Replies for other chats are ignored; case is not compared, so "Team" matches "team".
            if (ChatName.Equals(chatIdRetrievedEvent.ChatName, StringComparison.OrdinalIgnoreCase))
            {
                Complete(synchronousResult: false, resultGetter: () => chatIdRetrievedEvent.ChatId);
            }
        }
    }
}
