namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines possible states for a group alias aware session manager.
    /// </summary>
    internal enum GroupAliasAwareSessionManagerState
    {
        /// <summary>
        ///     The Initial state.
        /// </summary>
        /// <remarks>
        ///     GroupAliasAwareSessionsManager automatically starts in this state.
        ///     Valid state transitions:
        ///     - transition to <see cref="Initialized" /> state after a call to GroupAliasAwareSessionsManager.Initialize
        ///     method has ended.
        ///     - transition to <see cref="Disposed" /> state after a call to Dispose method.
        /// </remarks>
        Initial = 0,

        /// <summary>
        ///     The Initialized state.
        /// </summary>
        /// <remarks>
        ///     GroupAliasAwareSessionsManager is in this state after a call to
        ///     GroupAliasAwareSessionsManager.Initialize method has ended.
        ///     Valid state transitions:
        ///     - transition to <see cref="Disposed" /> state after a call to Dispose method.

        /// </remarks>
        Initialized,

        /// <summary>
        ///     The Disposed state.
        /// </summary>
        /// <remarks>
        ///     GroupAliasAwareSessionsManager is in this state after a call to Dispose method.
        ///     Calling any method which would cause a state transition will throw an InvalidOperationException.
        ///     The only allowed operation is to safely call Dispose again.
        /// </remarks>
        Disposed
    }
}
