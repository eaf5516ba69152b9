namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences
{
    /// <summary>
    ///     Defines possible states for a file system custom preferences connector.
    /// </summary>
    internal enum FileSystemCustomPreferencesConnectorState
    {
        /// <summary>
        ///     The Idle state.
        /// </summary>
        Idle = 0,

        /// <summary>
        ///     The LoggedOn state.
        /// </summary>
        LoggedOn,

        /// <summary>
        ///     The LoggedOff state.
        /// </summary>
        LoggedOff,

        /// <summary>
        ///     The Disposed state.
        /// </summary>
        Disposed
    }
}
