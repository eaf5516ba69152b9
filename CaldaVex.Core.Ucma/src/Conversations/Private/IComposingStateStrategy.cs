/*
 * Handles a remote composing-state change reported on a wrapped instant messaging call.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal interface IComposingStateStrategy
    {
        void HandleRemoteComposingStateChange(IWrappedInstantMessagingCall instantMessagingCall, WrappedComposingState wrappedComposingState);
    }
}
