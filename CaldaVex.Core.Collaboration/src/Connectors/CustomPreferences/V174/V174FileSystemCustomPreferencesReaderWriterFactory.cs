using System;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences.V174
 {
    /// <summary>
    /// Provides factory methods for generating file system custom preferences <see cref="IReader{TEnvironment,TData}"/> and <see cref="IWriter{TEnvironment,TData}"/> instances.
    /// </summary>
    public sealed class V174FileSystemCustomPreferencesReaderWriterFactory
         : IFileSystemCustomPreferencesReaderWriterFactory
     {
        /// <summary>
        /// The <see cref="IV174FileSystemCustomPreferencesPathProvider"/> used by this instance.
        /// </summary>
        private readonly IV174FileSystemCustomPreferencesPathProvider
            fileSystemCustomPreferencesPathProvider;

        /// <summary>
        /// The file utilities.
        /// </summary>
        private readonly IFileUtilities fileUtilities;

        /// <summary>
        /// Creates a new <see cref="V174FileSystemCustomPreferencesReaderWriterFactory"/> instance.
        /// </summary>
        /// <param name="rootDirectoryPath">The file system path to a directory to treat as the root of all generated custom preferences file system paths for this and other <see cref="V174FileSystemCustomPreferencesReaderWriterFactory"/> factory instances.</param>
        /// <param name="fileUtilities">The file utilities.</param>
        /// <exception cref="ArgumentException"><paramref name="rootDirectoryPath"/> is <c>null</c>.</exception>
        public V174FileSystemCustomPreferencesReaderWriterFactory(
            string rootDirectoryPath,
            IFileUtilities fileUtilities)
        {
            // Both arguments are checked here, before the path provider is built, so a null never
            // reaches that provider's constructor.
            AssertionHelper.NotNull(rootDirectoryPath, "rootDirectoryPath");
            AssertionHelper.NotNull(fileUtilities, "fileUtilities");

            // One path provider is built per factory and shared by every reader and writer it
            // creates, so they all resolve paths under the same root directory.
            fileSystemCustomPreferencesPathProvider
                = new V174FileSystemCustomPreferencesPathProvider(rootDirectoryPath, fileUtilities);
            this.fileUtilities = fileUtilities;
        }

        /// <inheritdoc />
        public IReader<CustomPreferencesKeyUserIdPairEnvironment, string>
            CreateFileSystemCustomPreferencesReader()
        {
            // Each call returns a new reader, but it uses the same shared path provider and file
            // utilities as the writers from this factory, so a reader resolves the same file a
            // writer wrote.
            return new V174FileSystemCustomPreferencesReader(
                fileSystemCustomPreferencesPathProvider,
                fileUtilities);
        }

        /// <inheritdoc />
        public IWriter<CustomPreferencesKeyUserIdPairEnvironment, string>
            CreateFileSystemCustomPreferencesWriter()
        {
            // Each call returns a new writer that shares this factory's path provider, so written
            // files land where readers from this factory look.
            return new V174FileSystemCustomPreferencesWriter(
                fileSystemCustomPreferencesPathProvider,
                fileUtilities);
        }
    }
}
