namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using static CaldaVex.Core.Common.Logging.Logger;

    /// <summary>
    /// A strategy for handling composing state changes of remote participants which does nothing - it is used
    /// when composing state events are not supported.
    /// </summary>
    internal sealed class DisabledMultipartyChatComposingStateStrategy : IMultipartyChatRemoteComposingStateStrategy
    {
        // PUBLIC METHODS //////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Handles a change of composing state state for a remote participant in a multiparty chat.
        /// This implementation logs the change at verbose level but takes no further action.
        /// </summary>
        /// <param name="remoteUserId">The identifier of the remote user.</param>
        /// <param name="wrappedComposingState">Whether the remote participant is composing.</param>
        public void HandleRemoteComposingStateChange(string remoteUserId, WrappedComposingState wrappedComposingState)
        {
            // The check still runs when composing state is disabled, so a null or empty user ID
            // fails here just as it does in the enabled strategy.
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");

            // Logged at verbose level only, because every remote typing change in every multiparty
            // chat ends up here while the feature is off.
            Verbose("Ignoring change of remote composing state for user '{0}' to '{1}' as composing state " +
                "changes are disabled.", remoteUserId, wrappedComposingState);
        }
    }
}
