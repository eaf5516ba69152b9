using System;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides an object that fires remote user composing state changes for a given multiparty chat.
    /// </summary>
    internal interface IMultipartyChatRemoteComposingStateNotifier
    {
        /// <summary>
        /// Fires when a remote user's composing state changes.
        /// </summary>
        event EventHandler<ComposingStateChangedEventArgs> RemoteComposingStateChanged;

        /// <summary>
        /// Handles remote users changing their composing state.
        /// </summary>
        /// <param name="multipartyChatId">The id of the multiparty chat.</param>
        /// <param name="remoteUserId">The remote user whose composing state changed.</param>
        /// <param name="isComposing">Whether or not the remote user is composing.</param>
        void HandleRemoteComposingStateChanged(string multipartyChatId, string remoteUserId, bool isComposing);
    }
}
