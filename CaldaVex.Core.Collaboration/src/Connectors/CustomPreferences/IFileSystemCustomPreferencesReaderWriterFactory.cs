using JetBrains.Annotations;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences
{
    /// <summary>
    /// Defines the interface for a file system custom preferences reader/writer factory.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IFileSystemCustomPreferencesReaderWriterFactory
    {
        /// <summary>
        ///     Creates a file system custom preferences reader.
        /// </summary>
        /// <returns>
        ///     A newly created file system custom preferences reader instance.
        /// </returns>
        [NotNull]
        IReader<CustomPreferencesKeyUserIdPairEnvironment, string> CreateFileSystemCustomPreferencesReader();

        /// <summary>
        ///     Creates a file system custom preferences writer.
        /// </summary>
        /// <returns>
        ///     A newly created file system custom preferences writer instance.
        /// </returns>
        [NotNull]
        IWriter<CustomPreferencesKeyUserIdPairEnvironment, string> CreateFileSystemCustomPreferencesWriter();
    }
}
