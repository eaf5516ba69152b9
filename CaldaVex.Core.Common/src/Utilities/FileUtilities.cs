using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// File system operations on the local file system. Input/output, access and path failures are
    /// thrown as <see cref="FileSystemException"/> with the original as the inner exception.
    /// </summary>
    public sealed class FileUtilities : IFileUtilities
    {
        /// <inheritdoc/>
        public string GetCombinedPath(string path1, string path2)
        {
            AssertionHelper.NotNull(path1, nameof(path1));
            AssertionHelper.NotNull(path2, nameof(path2));

            return Execute(() => Path.Combine(path1, path2), "combine paths '" + path1 + "' and '" + path2 + "'");
        }

        /// <inheritdoc/>
        public string GetFullPath(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            return Execute(() => Path.GetFullPath(path), "get the full path of '" + path + "'");
        }

        /// <inheritdoc/>
        public string GetParentDirectoryPath(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            return Execute(() => Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)), "get the parent directory of '" + path + "'");
        }

        /// <inheritdoc/>
        public string GetSpecialFolderPath(Environment.SpecialFolder specialFolder)
        {
            return Environment.GetFolderPath(specialFolder);
        }

        /// <inheritdoc/>
        public bool Exists(string path)
        {
            AssertionHelper.NotNull(path, nameof(path));

            return File.Exists(path) || Directory.Exists(path);
        }

        /// <inheritdoc/>
        public bool FileExists(string path)
        {
            AssertionHelper.NotNull(path, nameof(path));

            return File.Exists(path);
        }

        /// <inheritdoc/>
        public bool DirectoryExists(string path)
        {
            AssertionHelper.NotNull(path, nameof(path));

            return Directory.Exists(path);
        }

        /// <inheritdoc/>
        public void CreateDirectory(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            Execute(() => Directory.CreateDirectory(path), "create directory '" + path + "'");
        }

        /// <inheritdoc/>
        public void DeleteDirectory(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            Execute(() => Directory.Delete(path, true), "delete directory '" + path + "'");
        }

        /// <inheritdoc/>
        public void DeleteContentsOfDirectory(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            Execute(
                () =>
                {
                    var directory = new DirectoryInfo(path);
                    foreach (FileInfo file in directory.GetFiles())
                    {
                        file.Delete();
                    }

                    foreach (DirectoryInfo subdirectory in directory.GetDirectories())
                    {
                        subdirectory.Delete(true);
                    }
                },
                "delete the contents of directory '" + path + "'");
        }

        /// <inheritdoc/>
        public void CopyFile(string sourcePath, string destinationPath)
        {
            AssertionHelper.NotNullOrEmpty(sourcePath, nameof(sourcePath));
            AssertionHelper.NotNullOrEmpty(destinationPath, nameof(destinationPath));

            Execute(() => File.Copy(sourcePath, destinationPath, true), "copy file '" + sourcePath + "' to '" + destinationPath + "'");
        }

        /// <inheritdoc/>
        public Stream OpenFileForReading(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            return Execute<Stream>(() => new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read), "open file '" + path + "' for reading");
        }

        /// <inheritdoc/>
        public Stream OpenFileForWriting(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            return Execute<Stream>(() => new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None), "open file '" + path + "' for writing");
        }

        /// <inheritdoc/>
        public Task<long> GetSize(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            return Task.FromResult(Execute(() => new FileInfo(path).Length, "get the size of file '" + path + "'"));
        }

        /// <inheritdoc/>
        public bool HasFullRightsPermissions(string path, IWindowsAccount account)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));
            AssertionHelper.NotNull(account, nameof(account));

            SecurityIdentifier sid = account.SecurityIdentifier.SecurityIdentifier;
            return Execute(
                () =>
                {
                    FileSystemAccessRule[] rules = GetAccessControl(path)
                        .GetAccessRules(true, true, typeof(SecurityIdentifier))
                        .OfType<FileSystemAccessRule>()
                        .Where(rule => sid.Equals(rule.IdentityReference))
                        .ToArray();
                    return rules.All(rule => rule.AccessControlType == AccessControlType.Allow)
                           && rules.Any(rule => (rule.FileSystemRights & FileSystemRights.FullControl) == FileSystemRights.FullControl);
                },
                "read the permissions of '" + account.UserName + "' on '" + path + "'");
        }

        /// <inheritdoc/>
        public void GrantFullRightsPermissions(string path, IWindowsAccount account)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));
            AssertionHelper.NotNull(account, nameof(account));

            SecurityIdentifier sid = account.SecurityIdentifier.SecurityIdentifier;
            Execute(
                () =>
                {
                    if (Directory.Exists(path))
                    {
                        DirectorySecurity security = Directory.GetAccessControl(path);
                        security.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                        Directory.SetAccessControl(path, security);
                    }
                    else
                    {
                        FileSecurity security = File.GetAccessControl(path);
                        security.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, AccessControlType.Allow));
                        File.SetAccessControl(path, security);
                    }
                },
                "grant '" + account.UserName + "' full rights on '" + path + "'");
        }

        public override string ToString()
        {
            return "[File Utilities]";
        }

        private static FileSystemSecurity GetAccessControl(string path)
        {
            return Directory.Exists(path) ? (FileSystemSecurity)Directory.GetAccessControl(path) : File.GetAccessControl(path);
        }

        private static void Execute(Action action, string description)
        {
            Execute<object>(
                () =>
                {
                    action();
                    return null;
                },
                description);
        }

        private static T Execute<T>(Func<T> function, string description)
        {
            try
            {
                return function();
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is NotSupportedException || exception is ArgumentException || exception is System.Security.SecurityException)
            {
                throw new FileSystemException("Failed to " + description + ". See the inner exception for details.", exception);
            }
        }
    }
}
