using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences.V174
{
    /// <summary>
    /// An <see cref="IReader{TEnvironment,TData}" /> that can read custom preferences from the file system from the V174 version format.
    /// </summary>
    internal sealed class V174FileSystemCustomPreferencesReader : IReader<CustomPreferencesKeyUserIdPairEnvironment, string>
    {
        /// <summary>
        /// The <see cref="ReadOperationDescription"/> limited to File-System custom preferences read operations.
        /// </summary>
        [NotNull]
        private static readonly ReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription("Read V174 file system custom preferences");

        /// <summary>
        /// The <see cref="IV174FileSystemCustomPreferencesPathProvider"/> instance to use for generating deterministic file paths.
        /// </summary>
        [NotNull]
        private readonly IV174FileSystemCustomPreferencesPathProvider fileSystemCustomPreferencesPathProvider;

        /// <summary>
        /// The <see cref="IFileUtilities"/> to use for all actual file system interactions.
        /// </summary>
        [NotNull]
        private readonly IFileUtilities fileUtilities;


        /// <summary>
        /// Creates an instance of this type for the given custom preferences path provider.
        /// </summary>
        /// <param name="fileSystemCustomPreferencesPathProvider">
        /// The <see cref="IV174FileSystemCustomPreferencesPathProvider"/> instance to use for generating deterministic file paths. This is required.
        /// </param>
        /// <param name="fileUtilities">The <see cref="IFileUtilities"/> instance to use. This is required.</param>
        /// <exception cref="ArgumentNullException">Raised when either argument is <c>null</c>.</exception>
        public V174FileSystemCustomPreferencesReader(
            [NotNull] IV174FileSystemCustomPreferencesPathProvider fileSystemCustomPreferencesPathProvider,
            [NotNull] IFileUtilities fileUtilities)
        {
            AssertionHelper.NotNull(fileSystemCustomPreferencesPathProvider, "fileSystemCustomPreferencesPathProvider");
            AssertionHelper.NotNull(fileUtilities, "fileUtilities");

            this.fileSystemCustomPreferencesPathProvider = fileSystemCustomPreferencesPathProvider;
            this.fileUtilities = fileUtilities;
        }


        /// <summary>
        /// Gets whether data of type <see cref="string" /> with a custom preferences file in the file system
        /// can be read for the given <see cref="CustomPreferencesKeyUserIdPairEnvironment" /> environment determining whether <see cref="IReader{TEnvironment,TData}.ReadAsync" />
        /// can be called for the same environment.
        /// </summary>
        /// <param name="environment">
        /// The <see cref="CustomPreferencesKeyUserIdPairEnvironment" /> environment from which to read data to determine whether the read operation is possible. This is required.
        /// </param>
        /// <returns>
        /// The promise of the result of checking whether reading is possible, <see cref="ReadableStatus" />.
        /// </returns>
        /// <exception cref="ObjectDisposedException">The instance has been disposed. This type is not reusable once disposed.</exception>
        [NotNull]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Cannot generate path to file, so does not exist.")]
        public Task<ReadableStatus> IsReadableAsync([NotNull] CustomPreferencesKeyUserIdPairEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");

            string userCustomPreferencesFile;
            try
            {
                // A path-building failure is returned as a rejection carrying the error, not
                // thrown, so callers see the environment as unreadable.
                userCustomPreferencesFile = GetCustomPreferencesFilePath(environment);
            }
            catch (ArgumentException ex)
            {
                return Task.FromResult(
                    new ReadableStatus(
                        new ReadOperationRejectionWithError(
                            ReadOperationDescription,
                            string.Format(
                            "Custom preferences file path for environment '{0}' could not be generated. See the exception for details.", environment),
                            ex)));
            }
            catch (FileSystemException ex)
            {
                return Task.FromResult(
                    new ReadableStatus(
                        new ReadOperationRejectionWithError(
                            ReadOperationDescription,
                            string.Format(
                            "Custom preferences file path for environment '{0}' could not be generated. See the exception for details.", environment),
                            ex)));
            }

            // Only the file's existence is checked here. The file is not opened, so a file that
            // exists but cannot be opened still fails later in ReadAsync.
            if (!fileUtilities.FileExists(userCustomPreferencesFile))
            {
                return Task.FromResult(
                    new ReadableStatus(
                        new ReadOperationRejection(
                            ReadOperationDescription,
                            "Custom preferences file path at '" + userCustomPreferencesFile + "' does not exist. The preferences root directory path is '" +
                            fileSystemCustomPreferencesPathProvider.RootDirectoryPath + "' and the versioned partition root directory path is '" +
                            fileSystemCustomPreferencesPathProvider.VersionedPartitionRootDirectoryPath + "'.")));
            }

            // Every path through this method completes synchronously and returns an already
            // finished task.
            return Task.FromResult(new ReadableStatus(ReadOperationDescription));
        }


        /// <summary>
        /// Attempts to read the data by its key in <see cref="CustomPreferencesKeyUserIdPairEnvironment"/> environment
        /// asynchronously and return a model representing the promise.
        /// <para />
        /// As a precondition, <see cref="IReader{TEnvironment,TData}.IsReadableAsync" /> must be called and return a value
        /// of <c>true</c>  which would indicate that <see cref="IReader{TEnvironment,TData}.ReadAsync" /> can be called for the
        /// same environment.
        /// </summary>
        /// <param name="environment">
        /// The <see cref="CustomPreferencesKeyUserIdPairEnvironment"/> environment from which to read data. This is required.
        /// </param>
        /// <returns>The promise of a model representing the result of the read operation.</returns>
        /// <exception cref="ArgumentNullException">Raised when either the given environment is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">
        /// Raised when the given environment is not readable. In this case, use <see cref="IReader{TEnvironment,TData}.IsReadableAsync" /> to check whether the
        /// environment can be read from. <see cref="IReader{TEnvironment,TData}.ReadAsync" /> can only be called if that method returns a value of <c>true</c>
        /// for the given environment.
        /// </exception>
        /// <exception cref="ObjectDisposedException">The instance has been disposed. This type is not reusable once disposed.</exception>
        /// <exception cref="DataReadException{TReadingFailureReason}">Raised with a <see cref="FileSystemCustomPreferencesReadFailureReason"/> read failure reason when a failure occurs.</exception>
        [NotNull]
        public async Task<ReadResult<string>> ReadAsync([NotNull] CustomPreferencesKeyUserIdPairEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");

            // Readability is rechecked even when the caller has already checked, because the file
            // may have been removed in between.
            var isReadableStatus = await IsReadableAsync(environment);
            if (!isReadableStatus.IsReadable)
            {
                throw new ArgumentException("The given environment is not readable.", "environment");
            }

            // The path is rebuilt here. This gives the same path as the check above because the
            // provider is deterministic.
            var userCustomPreferencesFile = GetCustomPreferencesFilePath(environment);

            Logger.Verbose(
                "Reading custom preferences for environment '{0}' by reading file at '{1}'. The preferences root directory path is '{2}' and the versioned partition root directory path is '{3}'.",
                environment,
                userCustomPreferencesFile,
                fileSystemCustomPreferencesPathProvider.RootDirectoryPath,
                fileSystemCustomPreferencesPathProvider.VersionedPartitionRootDirectoryPath);

            try
            {
                // Disposing the StreamReader also closes the stream that was opened for the file.
                using (var reader = new StreamReader(fileUtilities.OpenFileForReading(userCustomPreferencesFile), Encoding.UTF8))
                {
                    return new ReadResult<string>(await reader.ReadToEndAsync(), ReadOperationDescription);
                }
            }
            catch (FileSystemException fileSystemException)
            {
                // File system failures are reported as FileReadFailed, so callers can tell them
                // apart from the Unknown case below.
                throw new DataReadException<FileSystemCustomPreferencesReadFailureReason>(
                    string.Format(
                        "Failed to read custom preferences file at '{0}' for custom preferences environment '{1}'. See the inner exception for details.",
                        userCustomPreferencesFile, environment),
                    fileSystemException,
                    FileSystemCustomPreferencesReadFailureReason.FileReadFailed);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                // An InvalidOperationException from the stream read is reported with reason
                // Unknown.
                throw new DataReadException<FileSystemCustomPreferencesReadFailureReason>(
                    string.Format(
                        "Failed to read custom preferences file at '{0}' for custom preferences environment '{1}'. See the inner exception for details.",
                        userCustomPreferencesFile, environment),
                    invalidOperationException,
                    FileSystemCustomPreferencesReadFailureReason.Unknown);
            }
        }


        /// <summary>
        /// Gets the file path for the custom preferences indicated by the given environment.
        /// </summary>
        /// <param name="customPreferencesKeyUserIdPairEnvironment">The environment for which to obtain the file path. This is required.</param>
        /// <returns>The file path for the given custom preferences environment.</returns>
        /// <exception cref="ArgumentNullException">Raised when the argument is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">
        /// Raised when a safe custom preferences file path could not be generated for the configured storage directory path.
        /// </exception>
        /// <exception cref="FileSystemException">
        /// Raised when a safe custom preferences file path could not be generated for the configured storage directory path.
        /// </exception>
        [NotNull]
        private string GetCustomPreferencesFilePath(
            [NotNull] CustomPreferencesKeyUserIdPairEnvironment customPreferencesKeyUserIdPairEnvironment)
        {
            AssertionHelper.NotNull(customPreferencesKeyUserIdPairEnvironment, "customPreferencesKeyUserIdPairEnvironment");

            // The user ID is passed first and the key second, matching the order the provider
            // expects.
            return fileSystemCustomPreferencesPathProvider.GetCustomPreferencesFilePath(customPreferencesKeyUserIdPairEnvironment.UserId,
                customPreferencesKeyUserIdPairEnvironment.PreferencesKey);
        }
    }
}
