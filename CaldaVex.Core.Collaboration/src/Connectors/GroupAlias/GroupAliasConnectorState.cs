namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines possible states for a group alias connector.
    /// </summary>
    internal enum GroupAliasConnectorState
    {
        /// <summary>
        ///     The Idle state.
        /// </summary>
        /// <remarks>
        ///     Group alias connector automatically starts in this state.
        ///     Valid state transitions:
        ///     - transition to <see cref="LoggedOn" /> state after a call to GroupAliasConnector.LogOn
        ///     method has ended.
        ///     - transition to <see cref="Disposed" /> state after a call to Dispose method.
        /// </remarks>
        Idle = 0,

        /// <summary>
        ///     The LoggedOn state.
        /// </summary>
        /// <remarks>
        ///     Group alias connector is in this state after a call to
        ///     GroupAliasConnector.LogOn method has ended.
        ///     Valid state transitions:
        ///     - transition to <see cref="LoggedOff" /> state after a call to GroupAliasConnector.LogOff
        ///     method.
        /// </remarks>
        LoggedOn,

        /// <summary>
        ///     The LoggedOff state.
        /// </summary>
        /// <remarks>
        ///     Group alias connector is in this state after a call to
        ///     GroupAliasConnector.LogOff method.
        ///     Valid state transitions:
        ///     - transition to <see cref="LoggedOn" /> state after a call to GroupAliasConnector.LogOn
        ///     method has ended.
        ///     - transition to <see cref="Disposed" /> state after a call to Dispose method.
        /// </remarks>
        LoggedOff,

        /// <summary>
        ///     The Disposed state.
        /// </summary>
        /// <remarks>
        ///     Group alias connector is in this state after a call to Dispose method.
        ///     Calling any method which would cause a state transition will throw an InvalidOperationException.
        ///     The only allowed operation is to safely call Dispose again.
        /// </remarks>
        Disposed
    }
}
