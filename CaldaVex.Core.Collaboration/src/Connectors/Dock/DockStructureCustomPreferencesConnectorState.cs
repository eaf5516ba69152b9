namespace CaldaVex.Core.Collaboration.Connectors.Dock
{
    /// <summary>
    ///     Defines possible states for a dock structure custom preferences connector.
    /// </summary>
    internal enum DockStructureCustomPreferencesConnectorState
    {
        /// <summary>
        ///     The Idle state.
        /// </summary>
        /// <remarks>
        ///     Dock structure preferences connector automatically starts in this state.
        ///     Valid state transitions:
        ///     - transition to <see cref="LoggedOn" /> state after a call to FileSystemDockStructurePreferencesConnector.LogOn
        ///     method has ended.
        ///     - transition to <see cref="Disposed" /> state after a call to Dispose method.
        /// </remarks>
        Idle,

        /// <summary>
        ///     The LoggedOn state.
        /// </summary>
        /// <remarks>
        ///     Dock structure preferences connector is in this state after a call to
        ///     FileSystemDockStructurePreferencesConnector.LogOn method has ended.
        ///     Valid state transitions:
        ///     - transition to <see cref="LoggedOff" /> state after a call to FileSystemDockStructurePreferencesConnector.LogOff
        ///     method.
        /// </remarks>
        LoggedOn,

        /// <summary>
        ///     The LoggedOff state.
        /// </summary>
        /// <remarks>
        ///     Dock structure preferences connector is in this state after a call to
        ///     FileSystemDockStructurePreferencesConnector.LogOff method.
        ///     Valid state transitions:
        ///     - transition to <see cref="LoggedOn" /> state after a call to FileSystemDockStructurePreferencesConnector.LogOn
        ///     method has ended.
        ///     - transition to <see cref="Disposed" /> state after a call to Dispose method.
        /// </remarks>
        LoggedOff,

        /// <summary>
        ///     The Disposed state.
        /// </summary>
        /// <remarks>
        ///     Dock structure preferences connector is in this state after a call to Dispose method.
        ///     Calling any method which would cause a state transition will throw an InvalidOperationException.
        ///     The only allowed operation is to safely call Dispose again.
        /// </remarks>
        Disposed
    }
}
