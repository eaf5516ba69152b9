namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using System;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// A class that directly performs operations for remote composing state changes in multiparty conversations.
    /// </summary>
    internal sealed class MultipartyChatRemoteComposingStateNotifier : IMultipartyChatRemoteComposingStateNotifier
    {
        /// <summary>
        /// Handles the remote composing state for a multiparty chat, notifying this event.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        /// <param name="remoteUserId">The ID of the user whose composing state has changed.</param>
        /// <param name="isComposing">
        /// Whether the remote user is now composing.
        /// </param>
        public void HandleRemoteComposingStateChanged(
            string multipartyChatId, string remoteUserId, bool isComposing)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");

            // Raised synchronously on the calling thread with the normalized IDs passed in.
            EventUtilities.SafeRaise(
                this, ref this.RemoteComposingStateChanged, new ComposingStateChangedEventArgs(multipartyChatId, remoteUserId, isComposing));
        }

        /// <summary>
        /// An event raised when the composing state of a remote user in a multiparty
        /// chat changes.
        /// </summary>
        public event EventHandler<ComposingStateChangedEventArgs> RemoteComposingStateChanged;
    }
}
