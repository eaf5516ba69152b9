/*
 * Resolves a path to its absolute form with Path.GetFullPath, logging and falling back to the
 * unchanged input when the path is invalid, access is denied, or it is too long.
 */
using CaldaVex.Core.Common.Logging;
using System;
using System.IO;
using System.Security;

namespace CaldaVex.Core.ManagementTool.Persistence
{
    /// <summary>
    /// Provides common file system path resolution
    /// </summary>
    internal static class PathResolver
    {
        public static string TryGetAbsolutePath(string path)
        {
            try
            {
                return Path.GetFullPath(path);
            }
            catch (ArgumentException ex)
            {
                Logger.Error("Cannot get the full path for '{0}' as it is not a valid path.", ex, path);
            }
            catch (SecurityException ex)
            {
                Logger.Error("Cannot get the full path for '{0}' as the user running the application does not have rights to see the path.", ex, path);
            }
            catch (PathTooLongException ex)
            {
                Logger.Error("Cannot get the full path for '{0}' as the path is too long.", ex, path);
            }

            // Reached only after a logged exception, so the result may still be relative; a null
            // path also ends here, since ArgumentNullException derives from ArgumentException.
            return path;
        }
    }
}
