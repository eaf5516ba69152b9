namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences
{
    /// <summary>
    ///     Defines possible reasons for a file system custom preferences read failure.
    /// </summary>
    internal enum FileSystemCustomPreferencesReadFailureReason
    {
        /// <summary>
        ///     Reading the file failed.
        /// </summary>
        FileReadFailed = 0,

        /// <summary>
        ///     An unknown error has occurred.
        /// </summary>
        Unknown = 1
    }
}
