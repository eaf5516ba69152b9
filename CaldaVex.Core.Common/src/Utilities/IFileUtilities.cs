using System;
using System.IO;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Identity;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// File system operations. Failures of the file system are thrown as <see cref="FileSystemException"/>.
    /// </summary>
    public interface IFileUtilities
    {
        /// <summary>
        /// Combines two paths.
        /// </summary>
        /// <param name="path1">The first path.</param>
        /// <param name="path2">The second path; when rooted, it is the result.</param>
        /// <returns>The combined path.</returns>
        string GetCombinedPath(string path1, string path2);

        /// <summary>
        /// Gets the absolute form of a path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The absolute path.</returns>
        string GetFullPath(string path);

        /// <summary>
        /// Gets the path of the directory that holds a file or directory.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The parent directory path; null for a root path.</returns>
        string GetParentDirectoryPath(string path);

        /// <summary>
        /// Gets the path of a special folder of the system.
        /// </summary>
        /// <param name="specialFolder">The special folder.</param>
        /// <returns>The path.</returns>
        string GetSpecialFolderPath(Environment.SpecialFolder specialFolder);

        /// <summary>
        /// Determines whether a file or a directory exists at a path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>True when a file or a directory exists there.</returns>
        bool Exists(string path);

        /// <summary>
        /// Determines whether a file exists at a path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>True when a file exists there.</returns>
        bool FileExists(string path);

        /// <summary>
        /// Determines whether a directory exists at a path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>True when a directory exists there.</returns>
        bool DirectoryExists(string path);

        /// <summary>
        /// Creates a directory and any missing parent directories.
        /// </summary>
        /// <param name="path">The path of the directory.</param>
        void CreateDirectory(string path);

        /// <summary>
        /// Deletes a directory with everything in it.
        /// </summary>
        /// <param name="path">The path of the directory.</param>
        void DeleteDirectory(string path);

        /// <summary>
        /// Deletes every file and directory in a directory, keeping the directory.
        /// </summary>
        /// <param name="path">The path of the directory.</param>
        void DeleteContentsOfDirectory(string path);

        /// <summary>
        /// Copies a file, replacing the destination file when it exists.
        /// </summary>
        /// <param name="sourcePath">The path of the file to copy.</param>
        /// <param name="destinationPath">The path of the copy.</param>
        void CopyFile(string sourcePath, string destinationPath);

        /// <summary>
        /// Opens a file for reading.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <returns>A read-only stream of the file.</returns>
        Stream OpenFileForReading(string path);

        /// <summary>
        /// Opens a file for writing, creating it or emptying it when it exists.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <returns>A write-only stream of the file.</returns>
        Stream OpenFileForWriting(string path);

        /// <summary>
        /// Gets the size of a file.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <returns>The size in bytes.</returns>
        Task<long> GetSize(string path);

        /// <summary>
        /// Determines whether an account is granted full control of a file or directory by an allow
        /// rule of its own (not through a group) and is denied nothing.
        /// </summary>
        /// <param name="path">The path of the file or directory.</param>
        /// <param name="account">The account.</param>
        /// <returns>True when the account has full control.</returns>
        bool HasFullRightsPermissions(string path, IWindowsAccount account);

        /// <summary>
        /// Grants an account full control of a file or directory (and, for a directory, of everything in it).
        /// </summary>
        /// <param name="path">The path of the file or directory.</param>
        /// <param name="account">The account.</param>
        void GrantFullRightsPermissions(string path, IWindowsAccount account);
    }
}
