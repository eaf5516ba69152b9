namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences.V174
{
    /// <summary>
    /// Constants for <see cref="System.IO.File" />-based custom preferences (V174 version).
    /// </summary>
    internal sealed class V174FileSystemCustomPreferencesPathConstants
    {
        /// <summary>
        /// The name of the versioned subdirectory of the configured custom preferences directory path.
        /// </summary>
        public const string VersionedPartitionDirectoryName = "V174";
    }
}
