using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     The <see cref="ChatEventReceivedArgs" /> class is an encapsulation of event data to support notifications
    ///     raised when a new chat event has been received for the proxy session's logged in profile identity..
    /// </summary>
    internal sealed class ChatEventReceivedArgs: EventArgs
    {
        /// <summary>
        ///     Initializes an instance of the <see cref="ChatEventReceivedArgs" /> class.
        /// </summary>
        /// <param name="chatEvent">The chat event that has been received.</param>
        public ChatEventReceivedArgs(ChatEvent chatEvent)
        {
            // A null chat event is rejected when the args are built, so handlers can read
            // ChatEvent without checking for null.
            AssertionHelper.NotNull(chatEvent, "chatEvent");
            ChatEvent = chatEvent;
        }

        /// <summary>
        ///     Gets the chat event that has been received.
        /// </summary>
        public ChatEvent ChatEvent { get; }
    }
}
