using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // Manages the raising of file explorer instances in Windows Explorer
    // 
    // Implements: IFileExplorerManager
    internal sealed class FileExplorerManager : IFileExplorerManager
    {
        // Executable path used to open a new file explorer window
        private const string FileExplorerApplicationCommand = "explorer.exe";


        // Utilities to manage files and directories
        private readonly IFileUtilities fileUtilities;

        // Provides methods to start new processes
        private readonly IProcessManager processManager;


        // Initializes a new FileExplorerManager
        // 
        // fileUtilities: Utilities to manage files and directories
        // processManager: Provides methods to start new processes
        public FileExplorerManager(IFileUtilities fileUtilities, IProcessManager processManager)
        {
            AssertionHelper.NotNull(fileUtilities, nameof(fileUtilities));
            AssertionHelper.NotNull(processManager, nameof(processManager));

            this.fileUtilities = fileUtilities;
            this.processManager = processManager;
        }


        // Open a new file explorer window to the path of the specified path and/or select the specified path if it is
        // an existing file
        // 
        // path: Path to display in a new file explorer window
        // 
        // Returns: Whether the operation was successful or attempted
        public bool DisplayAndSelect(string path)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));

            string fullPath;

            try
            {
                fullPath = fileUtilities.GetFullPath(path);
            }
            catch (FileSystemException e)
            {
                Logger.Error("Failed to display the path '{0}' as the full path cannot be determined. See the exception for details.", e, path);
                return false;
            }

            // Checks run in this order: existing file, then existing directory, then the parent
            // directory. A path that names neither a file nor a directory falls back to its
            // nearest parent, one level up only.
            if (fileUtilities.FileExists(fullPath))
            {
                string selectFileExplorerOptions = "/select,\"" + fullPath + "\"";

                Logger.Verbose(
                    "Opening file explorer using options '{0}' as the path specifies an existing file.",
                    selectFileExplorerOptions
                );

                return TryOpenPath(selectFileExplorerOptions);
            }

            if (fileUtilities.DirectoryExists(fullPath))
            {
                Logger.Verbose(
                    "Opening file explorer to path '{0}' as the specified path is an existing directory.",
                    fullPath
                );

                return TryOpenPath(fullPath);
            }

            string parentDirectory = fileUtilities.GetParentDirectoryPath(fullPath);

            if (fileUtilities.DirectoryExists(parentDirectory))
            {
                Logger.Verbose(
                    "Opening file explorer to path '{0}' as the requested path '{1}' does not specify an existing file.",
                    parentDirectory,
                    fullPath
                );

                return TryOpenPath(parentDirectory);
            }

            Logger.Verbose(
                "Abandoning operation to display the path '{0}' as it does not specify an existing file and the parent directory does not exist.",
                fullPath
            );

            // False is returned without starting a process when neither the path nor its parent
            // exists.
            return false;
        }


        // Tries to open a new file explorer window with the specified options and safely handles exceptions
        // 
        // options: Options to supply to the new file explorer instance
        // 
        // Returns: Whether the file explorer was successfully opened
        private bool TryOpenPath(string options)
        {
            AssertionHelper.NotNullOrEmpty(options, nameof(options));

            try
            {
                processManager.Start(FileExplorerApplicationCommand, options);
                // True means only that the process was started, not that the window showed the
                // intended path.
                return true;
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to open file explorer with options '{0}'. See the exception for details.", e, options);
            }
            catch (ProcessException e)
            {
                Logger.Error("Failed to open file explorer with options '{0}'. See the exception for details.", e, options);
            }

            return false;
        }
    }
}
