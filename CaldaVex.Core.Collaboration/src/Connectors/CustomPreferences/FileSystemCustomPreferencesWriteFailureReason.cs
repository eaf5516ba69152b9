namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences
{
    /// <summary>
    ///     Defines possible reasons for a file system custom preferences write failure.
    /// </summary>
    internal enum FileSystemCustomPreferencesWriteFailureReason
    {
        /// <summary>
        ///     Creating the directory failed.
        /// </summary>
        DirectoryCreationFailed = 0,

        /// <summary>
        ///     Generating the file path failed.
        /// </summary>
        FilePathGenerationFailed = 1,

        /// <summary>
        ///     Writing the file failed.
        /// </summary>
        FileWriteFailed = 2,

        /// <summary>
        ///     An unknown error has occurred.
        /// </summary>
        Unknown = 3
    }
}
