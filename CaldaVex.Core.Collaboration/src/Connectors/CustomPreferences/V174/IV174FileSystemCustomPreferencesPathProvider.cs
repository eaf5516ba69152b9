namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences.V174
{
    /// <summary>
    /// Defines the interface for a file system custom preferences path provider implementation for the 1.7.4 API.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal interface IV174FileSystemCustomPreferencesPathProvider
    {
        /// <summary>
        /// Gets the root directory path.
        /// </summary>
        string RootDirectoryPath { get; }

        /// <summary>
        /// Gets the root directory path for the underlying physical partition.
        /// </summary>
        string VersionedPartitionRootDirectoryPath { get; }

        /// <summary>
        /// Gets the custom preferences file path.
        /// </summary>
        /// <param name="userId">The user identifier for whom to generate the path.</param>
        /// <param name="preferencesKey">The preferences key for which to generate the path.</param>
        /// <returns>Path to the custom preferences file.</returns>
        string GetCustomPreferencesFilePath(string userId, string preferencesKey);
    }
}
