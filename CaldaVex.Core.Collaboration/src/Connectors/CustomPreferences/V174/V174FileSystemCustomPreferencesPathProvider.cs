using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences.V174
{
    /// <summary>
    /// Provides paths to <see cref="System.IO.File" />-based custom preferences (V174 version).
    /// </summary>
    internal sealed class V174FileSystemCustomPreferencesPathProvider : IV174FileSystemCustomPreferencesPathProvider
    {
        /// <summary>
        /// The <see cref="IFileUtilities"/> instance to use for file related operations.
        /// </summary>
        [NotNull]
        private readonly IFileUtilities fileUtilities;


        /// <summary>
        /// Initialises an instance of this type for the given root directory path and file utilities instance.
        /// </summary>
        /// <param name="rootDirectoryPath">The path of the root directory in which custom preferences is stored. This is required.</param>
        /// <param name="fileUtilities">The file utilities implementation to use. This is required.</param>
        /// <exception cref="ArgumentNullException">Raised when either argument is <c>null</c>.</exception>
        public V174FileSystemCustomPreferencesPathProvider([NotNull] string rootDirectoryPath, [NotNull] IFileUtilities fileUtilities)
        {
            AssertionHelper.NotNull(fileUtilities, "fileUtilities");
            AssertionHelper.NotNull(rootDirectoryPath, "rootDirectoryPath");

            this.fileUtilities = fileUtilities;

            RootDirectoryPath = rootDirectoryPath;

            // The versioned directory is fixed at construction. Changing the root afterwards needs
            // a new instance.
            VersionedPartitionRootDirectoryPath = fileUtilities.GetCombinedPath(rootDirectoryPath,
                V174FileSystemCustomPreferencesPathConstants.VersionedPartitionDirectoryName);
        }


        /// <summary>
        /// Gets the path of the directory where custom preferences is stored.
        /// </summary>
        [NotNull]
        public string RootDirectoryPath { [DebuggerHidden] get; }

        /// <summary>
        /// Gets the path of the versioned 'V174' directory where custom preferences is stored.
        /// </summary>
        [NotNull]
        public string VersionedPartitionRootDirectoryPath { [DebuggerHidden] get; }


        /// <summary>
        /// Gets the absolute file path of the file in the file system containing custom preferences for the given user ID-preferences key pair.
        /// </summary>
        /// <param name="userId">The user ID. This is required.</param>
        /// <param name="preferencesKey">The preferences key. This is required.</param>
        /// <returns>
        /// The absolute file path of the file in the file system containing the custom preferences for the given user ID-preferences key pair.
        /// </returns>
        /// <exception cref="ArgumentNullException">Raised when either argument is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">
        /// Raised when a safe custom preferences file path could not be generated for the configured storage directory path..
        /// </exception>
        /// <exception cref="FileSystemException">
        /// Raised when a safe custom preferences file path could not be generated for the configured storage directory path.
        /// </exception>
        [NotNull]
        public string GetCustomPreferencesFilePath([NotNull] string userId, [NotNull] string preferencesKey)
        {
            AssertionHelper.NotNull(userId, "userId");
            AssertionHelper.NotNull(preferencesKey, "preferencesKey");

            // Both parts are Base64-encoded UTF-8. The result is deterministic, so the same user
            // and key always map to the same file for both reading and writing.
            var safeUserIdPath = GetSafeFileSystemPath(userId);
            var safePreferencesKeyPath = GetSafeFileSystemPath(preferencesKey);
            // An encoded key ending in '/' would leave the file name empty, so that '/' becomes '_',
            // which Base64 never produces. Every other path stays, so stored files keep their paths.
            if (safePreferencesKeyPath.EndsWith("/", StringComparison.Ordinal))
            {
                safePreferencesKeyPath = safePreferencesKeyPath.Substring(0, safePreferencesKeyPath.Length - 1) + "_";
            }

            // The layout is root, then V174, then the encoded user ID as a directory, then the
            // encoded key as the file name.
            var userIdUserCustomPreferencesDirectory = fileUtilities.GetCombinedPath(
                VersionedPartitionRootDirectoryPath,
                safeUserIdPath);

            return fileUtilities.GetCombinedPath(userIdUserCustomPreferencesDirectory, safePreferencesKeyPath);
        }


        /// <summary>
        /// Gets a safe file system path for the given path. This removes characters such as forward and back slashes
        /// which are problematic for the file system.
        /// </summary>
        /// <remarks>
        /// This implementation Base64 encodes the path to obtain a safe path. The result is internationalised too
        /// such that multibyte character sequences are handled.
        /// </remarks>
        /// <param name="path">The path for which to obtain a safe path.</param>
        /// <returns>The safe path.</returns>
        /// <exception cref="ArgumentNullException">Raised when the given path is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Raised when the given path could not have a safe file system path generated.</exception>
        [NotNull]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Fine to handle here.")]
        private static string GetSafeFileSystemPath([NotNull] string path)
        {
            AssertionHelper.NotNull(path, "path");

            try
            {
                // Encoding first to UTF-8 bytes means any character, including multibyte ones, can
                // be Base64-encoded. For example, "ab" is two bytes and becomes "YWI=". Output
                // length is 4 characters per started group of 3 bytes.
                var stringBytes = Encoding.UTF8.GetBytes(path);
                return Convert.ToBase64String(stringBytes);
            }
            catch (EncoderFallbackException ex)
            {
                // This is an ArgumentException so that IsReadableAsync reports the environment as
                // unreadable instead of failing.
                throw new ArgumentException(
                    "Failed to obtain a safe file system path for path '" + path + "'. See the inner exception for details.", ex);
            }
        }
    }
}
