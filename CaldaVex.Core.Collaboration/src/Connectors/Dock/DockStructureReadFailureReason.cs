namespace CaldaVex.Core.Collaboration.Connectors.Dock
{
    /// <summary>
    ///     Defines possible reasons for a dock structure read failure.
    /// </summary>
    internal enum DockStructureReadFailureReason
    {
        /// <summary>
        ///     An unknown error has occurred.
        /// </summary>
        Unknown = 0,
        /// <summary>
        ///     Deserialization of the dock structure failed.
        /// </summary>
        DeserializationFailure = 1
    }
}
