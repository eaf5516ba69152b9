/*
 * Event data for an incoming call, naming the call, the chat it belongs to and that chat's type.
 */
namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;

    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Runtime;

    public sealed class IncomingCallReceivedEventArgs : EventArgs
    {
        public IncomingCallReceivedEventArgs(string callId, string chatId, ChatType chatType)
        {
            // Both identifiers reject null and empty strings. The chat type is stored without
            // validation.
            AssertionHelper.NotNullOrEmpty(callId, nameof(callId));
            AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));

            this.CallId = callId;
            this.ChatId = chatId;
            this.ChatType = chatType;
        }

        public ChatType ChatType { get; }

        public string CallId { get; }

        public string ChatId { get; }
    }
}
