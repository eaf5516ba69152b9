/*
 * Base call wrapper that exposes the conversation, the call id, the remote endpoint and the call
 * state, with a state change event and accept, decline and terminate operations.
 */
using System;
using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedCall : IEventWrapper
    {
        event EventHandler<WrappedCallStateChangedEventArgs> StateChanged;

        IWrappedConversation Conversation { get; }
        string CallId { get; }
        IWrappedParticipantEndpoint RemoteEndpoint { get; }

        WrappedCallState State { get; }

        Task AcceptAsync();
        void Decline();
        /// <summary>
        /// This overload of Decline takes an explicit integer response code.
        /// </summary>
        void Decline(int responseCode);
        Task TerminateAsync();
    }
}
