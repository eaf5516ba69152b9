/*
 * Writes a custom preferences string to a file on disk. The path provider derives the file's path
 * from the environment's user ID and preferences key. The method resolves that path, creates the
 * parent directory if it is missing, and then writes the text as UTF-8 with no byte order mark.
 * Each stage turns its expected failures into a DataWriteException whose
 * FileSystemCustomPreferencesWriteFailureReason names the stage, so callers can tell path,
 * directory and write failures apart. The factory builds the reader from the same provider and
 * file utilities, so a read and a write for one environment resolve to the same file.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences.V174
 {
    /// <summary>
    /// Provides methods for writing file system custom preferences.
    /// </summary>
    internal sealed class V174FileSystemCustomPreferencesWriter
         : IWriter<CustomPreferencesKeyUserIdPairEnvironment, string>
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
        /// Creates a new <see cref="V174FileSystemCustomPreferencesWriter"/> instance.
        /// </summary>
        /// <param name="fileSystemCustomPreferencesPathProvider">The <see cref="IV174FileSystemCustomPreferencesPathProvider"/> to use to get the path of the custom preferences file to write.</param>
        /// <param name="fileUtilities">The file utilities.</param>
        /// <exception cref="ArgumentException"><paramref name="fileSystemCustomPreferencesPathProvider"/> is <c>null</c>.</exception>
        public V174FileSystemCustomPreferencesWriter(
            IV174FileSystemCustomPreferencesPathProvider fileSystemCustomPreferencesPathProvider,
            IFileUtilities fileUtilities)
        {
            // Null arguments throw ArgumentException here, before any file system work, so a
            // constructed writer always holds both collaborators.
            AssertionHelper.NotNull(
                fileSystemCustomPreferencesPathProvider,
                "fileSystemCustomPreferencesPathProvider");
            AssertionHelper.NotNull(fileUtilities, "fileUtilities");

            // These two readonly references are the writer's only state, so nothing from one write
            // carries over to the next.
            this.fileSystemCustomPreferencesPathProvider
                = fileSystemCustomPreferencesPathProvider;
            this.fileUtilities = fileUtilities;
        }

        /// <inheritdoc />
        public async Task WriteAsync(CustomPreferencesKeyUserIdPairEnvironment environment, string data)
        {
            // The environment is checked first because its UserId and PreferencesKey feed the
            // path, and its text appears in every error message below.
            AssertionHelper.NotNull(environment, "environment");

            // The path is declared outside the try so that it stays in scope for the directory and
            // write steps that follow.
            string customPreferencesFilePath;
            try
            {
                customPreferencesFilePath
                    = fileSystemCustomPreferencesPathProvider.GetCustomPreferencesFilePath(
                        environment.UserId,
                        environment.PreferencesKey);
            }
            catch (ArgumentException e)
            {
                // ArgumentException and FileSystemException from the provider both become
                // FilePathGenerationFailed, and the original exception is kept as the inner
                // exception.
                throw new DataWriteException<FileSystemCustomPreferencesWriteFailureReason>(
                    $"Custom preferences file path for environment '{environment}' could not be generated. See the inner exception for details.",
                    e,
                    FileSystemCustomPreferencesWriteFailureReason.FilePathGenerationFailed);
            }
            catch (FileSystemException e)
            {
                throw new DataWriteException<FileSystemCustomPreferencesWriteFailureReason>(
                    $"Custom preferences file path for environment '{environment}' could not be generated. See the inner exception for details.",
                    e,
                    FileSystemCustomPreferencesWriteFailureReason.FilePathGenerationFailed);
            }

            // The directory is taken from the generated file path rather than from the provider,
            // so it is whatever directory the file sits in.
            string customPreferencesDirectoryPath
                = fileUtilities.GetParentDirectoryPath(customPreferencesFilePath);
            // Only a missing directory is created. When it already exists the write goes ahead
            // without touching it, and each branch logs which path it took.
            if (!fileUtilities.DirectoryExists(customPreferencesDirectoryPath))
            {
                // The verbose entry records the file, its directory and both root paths from the
                // provider, which shows where a preference was placed.
                Logger.Verbose(
                    "Writing custom preferences for environment '{0}' by creating parent directory at '{1}' and writing file at '{2}'. The preferences root directory path is '{3}' and the versioned partition root directory path is '{4}'.",
                    environment,
                    customPreferencesDirectoryPath,
                    customPreferencesFilePath,
                    fileSystemCustomPreferencesPathProvider.RootDirectoryPath,
                    fileSystemCustomPreferencesPathProvider.VersionedPartitionRootDirectoryPath);
                try
                {
                    // A failure here stops the write before any file is opened and is reported as
                    // DirectoryCreationFailed.
                    fileUtilities.CreateDirectory(customPreferencesDirectoryPath);
                }
                catch (FileSystemException e)
                {
                    throw new DataWriteException<FileSystemCustomPreferencesWriteFailureReason>(
                        $"Failed to create directory for custom preferences file at '{customPreferencesDirectoryPath}' for custom preferences environment '{environment}'. See the inner exception for details.",
                        e,
                        FileSystemCustomPreferencesWriteFailureReason.DirectoryCreationFailed);
                }
            }
            else
            {
                Logger.Verbose(
                    "Writing custom preferences for environment '{0}' by writing file at '{1}' as the parent directory at '{2}' already exists. The preferences root directory path is '{3}' and the versioned partition root directory path is '{4}'.",
                    environment,
                    customPreferencesFilePath,
                    customPreferencesDirectoryPath,
                    fileSystemCustomPreferencesPathProvider.RootDirectoryPath,
                    fileSystemCustomPreferencesPathProvider.VersionedPartitionRootDirectoryPath);
            }

            // Only FileSystemException and InvalidOperationException raised while opening or
            // writing are translated; any other exception type leaves the method as it is.
            try
            {
                // UTF8Encoding(false) emits no byte order mark, so the file holds only the encoded
                // text. Disposing the StreamWriter at the end of the using block also closes the
                // stream that OpenFileForWriting returned.
                using (var writer = new System.IO.StreamWriter(
                       fileUtilities.OpenFileForWriting(customPreferencesFilePath),
                       new UTF8Encoding(false)))
                {
                    await writer.WriteAsync(data);
                    // Flushing here pushes the buffered text out asynchronously; without it the
                    // last write would happen synchronously when the using block disposes the
                    // writer.
                    await writer.FlushAsync();
                }
            }
            catch (FileSystemException e)
            {
                // A file system failure while opening or writing the file maps to FileWriteFailed,
                // and the message carries both the path and the environment.
                throw new DataWriteException<FileSystemCustomPreferencesWriteFailureReason>(
                    $"Failed to write custom preferences file at '{customPreferencesFilePath}' for custom preferences environment '{environment}'. See the inner exception for details.",
                    e,
                    FileSystemCustomPreferencesWriteFailureReason.FileWriteFailed);
            }
            catch (InvalidOperationException e)
            {
                // InvalidOperationException has no stage-specific reason, so it is reported as
                // Unknown.
                throw new DataWriteException<FileSystemCustomPreferencesWriteFailureReason>(
                    $"Failed to write custom preferences file at '{customPreferencesFilePath}' for custom preferences environment '{environment}'. See the inner exception for details.",
                    e,
                    FileSystemCustomPreferencesWriteFailureReason.Unknown);
            }
        }
    }
}
