using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides an object that takes notifications of remote user's changing their composing state and translating them to events.
    /// </summary>
    internal interface IMultipartyChatRemoteComposingStateStrategy
    {
        /// <summary>
        /// Turns the composing state reported for a remote user into a composing event.
        /// </summary>
        void HandleRemoteComposingStateChange(string remoteUserId, WrappedComposingState wrappedComposingState);
    }
}
