namespace CaldaVex.Core.Collaboration.Connectors.Dock
{
    /// <summary>
    ///     Defines possible reasons for a dock structure write failure.
    /// </summary>
    internal enum DockStructureWriteFailureReason
    {
        /// <summary>
        ///     An unknown error has occurred.
        /// </summary>
        Unknown = 0,
        /// <summary>
        ///     The serialization of the dock structure object failed.
        /// </summary>
        SerializationFailure = 1
    }
}
