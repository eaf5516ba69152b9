/*
 * Stores preference values as UTF-8 text files on local disk, with one folder per endpoint under a
 * root directory and one file per key inside it. A key is never used as the file name:
 * GetOrGenerateFileName maps it to a generated unique ID. That mapping lives only in this
 * instance's in-memory dictionary, so files written by an earlier instance cannot be found by key
 * again, and InitializeAsync deletes everything under the root. GetAsync and SetAsync build the
 * same path from the endpoint folder and the mapped name, so this instance reads a value back from
 * the file it wrote. Read, write and folder-creation failures become
 * PreferencesRepositoryException, while RemoveAsync and RemoveAllAsync only log theirs.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database;

using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading.Tasks;

using Common.Concurrency;
using Common.Logging;
using Common.Runtime;
using Common.Utilities;
using IoPath = System.IO.Path;

public sealed class LocalPreferencesRepository :
    ILocalPreferencesRepository
{
    private readonly string rootDirectory;

    private readonly IFileUtilities fileUtilities;

    private readonly IUniqueIdProvider uniqueIdProvider;

    /// <summary>
    /// Maps each key to its generated file name and is shared by all endpoints, so one key uses the
    /// same file name in every endpoint folder. Entries are never removed, even when RemoveAsync or
    /// RemoveAllAsync delete the files they name.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> keysToFileName =
        new ConcurrentDictionary<string, string>();

    public LocalPreferencesRepository(IFileUtilities fileUtilities, IUniqueIdProvider uniqueIdProvider,
        string rootDirectory)
    {
        AssertionHelper.NotNull(fileUtilities, "fileUtilities");
        AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
        AssertionHelper.NotNull(rootDirectory, "rootDirectory");
        
        this.fileUtilities = fileUtilities;
        this.uniqueIdProvider = uniqueIdProvider;
        this.rootDirectory = rootDirectory;
    }

    /// <summary>
    /// Requires the root directory to exist and throws PathNotFound if it does not; it then empties
    /// the root but keeps it. RemoveAllAsync only logs deletion failures, so initialisation still
    /// succeeds if some contents could not be removed.
    /// </summary>
    public async Task InitializeAsync()
    {
        Logger.Verbose("Initialising the local preferences repository at '{0}' by removing all endpoint folders.",
            this.rootDirectory);

        if (!this.fileUtilities.Exists(this.rootDirectory))
        {
            throw new PreferencesRepositoryException(
                "Could not initialise a local preferences repository at '" + this.rootDirectory +
                "' as the directory does not exist.", PreferencesRepositoryFailureReason.PathNotFound);
        }

        await this.RemoveAllAsync();

        Logger.Info("Initialised a local preferences repository at '{0}'.", this.rootDirectory);
    }

    public async Task<string> GetAsync(string endpointId, string key)
    {
        AssertionHelper.NotNull(endpointId, "endpointId");
        AssertionHelper.NotNull(key, "key");

        // Example: with root "C:\prefs", endpoint "ep1", and key "theme" given the name "n1", the
        // file path is "C:\prefs\ep1\n1".
        string endpointFolderPath = GetEndpointFolderPath(endpointId);
        // Reading a key that has never been set still generates and stores a file name for it;
        // that file does not exist, so EntryNotFound is thrown below.
        string preferenceFileName = this.GetOrGenerateFileName(key);
        string preferenceFilePath = GetFilePath(endpointFolderPath, preferenceFileName);

        Logger.Verbose("Retrieving value for endpoint '{0}' and key '{1}' from local preferences repository by reading from path '{2}'.",
            endpointId, key, preferenceFilePath);

        if (!this.fileUtilities.Exists(preferenceFilePath))
        {
            throw new PreferencesRepositoryException("The file '" + preferenceFilePath + "' for endpoint '" +
                                                     endpointId + "' and key '" + key + "' could not be found.",
                PreferencesRepositoryFailureReason.EntryNotFound);
        }

        try
        {
            // A StreamReader with Encoding.UTF8 also honours a byte order mark if one is present,
            // while SetAsync writes files without one.
            using var reader = new System.IO.StreamReader(this.fileUtilities.OpenFileForReading(preferenceFilePath),
                Encoding.UTF8);
            return await reader.ReadToEndAsync();
        }
        catch (FileSystemException exception)
        {
            throw new PreferencesRepositoryException("An error occured while reading the file '" +
                                                     preferenceFilePath + "' for endpoint '" + endpointId +
                                                     "' and key '" + key + "'. See the inner exception for details.",
                exception, PreferencesRepositoryFailureReason.Unknown);
        }
        catch (InvalidOperationException exception)
        {
            throw new PreferencesRepositoryException("An error occured while reading the file '" +
                                                     preferenceFilePath + "' for endpoint '" + endpointId +
                                                     "' and key '" + key + "'. See the inner exception for details.",
                exception, PreferencesRepositoryFailureReason.Unknown);
        }
    }

    public async Task SetAsync(string endpointId, string key, string value)
    {
        AssertionHelper.NotNull(endpointId, "endpointId");
        AssertionHelper.NotNull(key, "key");
        AssertionHelper.NotNull(value, "value");

        string endpointFolderPath = GetEndpointFolderPath(endpointId);
        string preferenceFileName = this.GetOrGenerateFileName(key);
        string preferenceFilePath = GetFilePath(endpointFolderPath, preferenceFileName);

        Logger.Verbose("Setting value for endpoint '{0}' and key '{1}' in local preferences repository by writing to path '{2}'.",
            endpointId, key, preferenceFilePath);

        // The endpoint folder must exist before the file is opened, so it is created on the first
        // write for that endpoint; a failure here throws before any file is opened.
        this.CreateFolderIfNotExists(endpointFolderPath);

        try
        {
            // UTF8Encoding(false) writes no byte order mark, so the file holds exactly the encoded
            // value. The writer is disposed at the end of this try block, so errors raised while
            // disposing are also caught below.
            using var writer = new System.IO.StreamWriter(this.fileUtilities.OpenFileForWriting(preferenceFilePath),
                new UTF8Encoding(false));
            await writer.WriteAsync(value);
            // Pushes the buffered text out asynchronously, so disposal has nothing left to flush.
            await writer.FlushAsync();
        }
        catch (FileSystemException exception)
        {
            throw new PreferencesRepositoryException("An error occured while writing the file '" +
                                                     preferenceFilePath + "' for endpoint '" + endpointId +
                                                     "' and key '" + key + "'. See the inner exception for details.",
                exception, PreferencesRepositoryFailureReason.Unknown);
        }
        catch (InvalidOperationException exception)
        {
            throw new PreferencesRepositoryException("An error occured while writing the file '" +
                                                     preferenceFilePath + "' for endpoint '" + endpointId +
                                                     "' and key '" + key + "'. See the inner exception for details.",
                exception, PreferencesRepositoryFailureReason.Unknown);
        }
    }

    /// <summary>
    /// Deletes the endpoint's whole folder, so every key for that endpoint is removed at once. A
    /// missing folder is not an error, and file-system failures are logged as warnings instead of
    /// thrown. The work runs synchronously and an already completed task is returned.
    /// </summary>
    public Task RemoveAsync(string endpointId)
    {
        AssertionHelper.NotNull(endpointId, "endpointId");

        string endpointFolderPath = GetEndpointFolderPath(endpointId);

        try
        {
            if (fileUtilities.Exists(endpointFolderPath))
            {
                Logger.Verbose("Removing endpoint directory '{0}' for endpoint '{1}' in local preferences repository.",
                    endpointFolderPath, endpointId);

                this.fileUtilities.DeleteDirectory(endpointFolderPath);
            }
            else
            {
                Logger.Verbose(
                    "Skipping removing endpoint directory for endpoint '{0}' in local preferences repository as the directory at path '{1}' does not exist.",
                    endpointId, endpointFolderPath);
            }
        }
        catch (FileSystemException exception)
        {
            Logger.Warn(
                "Failed to remove local preferences repository endpoint directory path '{0}'. See the inner exception for details.",
                exception, endpointFolderPath);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Empties the root directory but keeps the directory itself. Like RemoveAsync, it never lets a
    /// FileSystemException escape and runs synchronously. InitializeAsync relies on it to clear the
    /// repository.
    /// </summary>
    public Task RemoveAllAsync()
    {
        try
        {
            if (this.fileUtilities.Exists(this.rootDirectory))
            {
                Logger.Verbose("Clearing local preferences directory '{0}'.",
                    this.rootDirectory);

                this.fileUtilities.DeleteContentsOfDirectory(this.rootDirectory);
            }
            else
            {
                Logger.Verbose("Skipping local preferences directory '{0}' as it does not exist.",
                    this.rootDirectory);
            }
        }
        catch (FileSystemException exception)
        {
            Logger.Warn(
                "Failed to clear local preferences repository directory '{0}'. See the inner exception for details.",
                exception, this.rootDirectory);
        }

        return Task.CompletedTask;
    }

    private static string GetFilePath(string endpointFolderPath, string fileName)
    {
        AssertionHelper.NotNull(endpointFolderPath, "endpointFolderPath");
        AssertionHelper.NotNull(fileName, "fileName");

        return IoPath.Combine(endpointFolderPath, fileName);
    }

    /// <summary>
    /// Checks, then creates. A FileSystemException from either step is rethrown as a
    /// PreferencesRepositoryException with reason Unknown, which SetAsync lets propagate.
    /// </summary>
    private void CreateFolderIfNotExists(string folderPath)
    {
        AssertionHelper.NotNull(folderPath, "folderPath");

        try
        {
            if (this.fileUtilities.Exists(folderPath))
            {
                return;
            }

            Logger.Verbose("Creating endpoint directory '{0}' in local preferences repository as it does not exist.",
                folderPath);

            this.fileUtilities.CreateDirectory(folderPath);
        }
        catch (FileSystemException exception)
        {
            throw new PreferencesRepositoryException("Failed to create endpoint folder '" + folderPath +
                                                     "'. See the inner exception for details", exception,
                PreferencesRepositoryFailureReason.Unknown);
        }
    }

    /// <summary>
    /// The endpoint ID is combined unchanged, so it becomes the folder name directly under the
    /// root.
    /// </summary>
    private string GetEndpointFolderPath(string endpointId)
    {
        AssertionHelper.NotNull(endpointId, "endpointId");

        return IoPath.Combine(this.rootDirectory, endpointId);
    }

    private string GetOrGenerateFileName(string key)
    {
        AssertionHelper.NotNull(key, "key");

        // Returns the stored name if there is one; otherwise the first callback generates one.
        // Under contention two callers may both generate IDs, but only one is kept and returned to
        // both, and the second callback logs the other. Within this instance a key therefore keeps
        // a single file name.
        return this.keysToFileName.GetOrAdd(key,
            k =>
            {
                var fileName = this.uniqueIdProvider.GetNewUniqueId();

                Logger.Verbose("Generated local repository file name '{0}' for preferences key '{1}'.",
                    fileName, k);

                return fileName;
            },
            fileName => Logger.Warn(
                "Generated local repository file name '{0}' for preferences key '{1}' conflicted with another instance while being added to a concurrent collection and will not be used.",
                fileName, key) );
    }
}
