/*
 * Keeps transferred files on disk under a root directory: one folder per endpoint, inside it one
 * folder per conversation, inside that one file per file id. A state machine requires Initialize
 * to run once before any read, write or removal, and blocks use after Dispose. Initialize and
 * Dispose both delete what is inside the root, so leftovers from earlier runs are cleared at
 * start. File system failures become FileTransferRepositoryException on reads and writes but are
 * only logged on removals.
 */
namespace CaldaVex.Core.Ucma.FileTransfer
{
  using System;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;
  using CaldaVex.Core.Common.Concurrency;
  using CaldaVex.Core.Common.Logging;
  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.Common.Utilities;

  public sealed class FileTransferRepository : IFileTransferRepository
  {
    /// <summary>
    /// Buffer size in bytes handed to Stream.CopyToAsync for each write.
    /// </summary>
    private const int StreamDefaultBufferSize = 81920;
    private static readonly StateMachineFactory<FileTransferRepositoryState> StateMachineFactory;

    /// <summary>
    /// Transition table shared by all instances: Initial may move to Initialized or Disposed,
    /// Initialized only to Disposed, and Disposed has no exits. So Dispose works before or after
    /// Initialize, a second Initialize fails, and a disposed instance cannot be initialized.
    /// </summary>
    static FileTransferRepository()
    {
      StateMachineFactory = new StateMachineFactory<FileTransferRepositoryState>(FileTransferRepositoryState.Initial);
      StateMachineFactory.When(FileTransferRepositoryState.Initial)
        .CanTransition(FileTransferRepositoryState.Initialized)
        .CanTransition(FileTransferRepositoryState.Disposed);
      StateMachineFactory.When(FileTransferRepositoryState.Initialized)
        .CanTransition(FileTransferRepositoryState.Disposed);
    }

    /// <summary>
    /// Each instance gets its own machine, starting in Initial.
    /// </summary>
    private readonly StateMachine<FileTransferRepositoryState> stateMachine;
    private readonly IFileUtilities fileUtilities;
    private readonly string rootDirectory;

    public FileTransferRepository(IFileUtilities fileUtilities, string rootDirectory)
    {
      AssertionHelper.NotNull(fileUtilities, "fileUtilities");
      AssertionHelper.NotNullOrEmpty(rootDirectory, "rootDirectory");

      this.fileUtilities = fileUtilities;
      this.rootDirectory = rootDirectory;
      this.stateMachine = StateMachineFactory.CreateStateMachine();
    }

    public void Dispose()
    {
      // A second Dispose finds no allowed transition out of Disposed and returns without touching
      // the disk.
      if (!this.stateMachine.Transition(FileTransferRepositoryState.Disposed))
      {
        return;
      }

      // Runs even when Initialize was never called, clearing the root if it exists.
      this.RemoveAllEndpointFolders();
    }

    public void Initialize()
    {
      // Checked first so a disposed instance throws ObjectDisposedException rather than the
      // initialization error below.
      this.AssertNotDisposed("initialize");

      // The state moves before the directory check, so if that check throws, the instance still
      // counts as initialized and a repeated Initialize throws InvalidOperationException.
      if (!this.stateMachine.Transition(FileTransferRepositoryState.Initialized))
      {
        throw new InvalidOperationException("Cannot initialize private file transfer repository as this instance has already been intialized.");
      }

      // The root is never created here; it must already exist.
      if (!this.fileUtilities.DirectoryExists(this.rootDirectory))
      {
        throw new FileTransferRepositoryException("Failed to initialize the private file transfer repository at '" + this.rootDirectory + "' as the directory does not exist.");
      }

      // Clears folders left by any earlier run before new files are written.
      this.RemoveAllEndpointFolders();
      Logger.Info("Private file transfer repository has been initialized at '{0}'.", this.rootDirectory);
    }

    public Stream GetFileStream(string endpointId, string conversationId, string fileId)
    {
      AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");
      AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
      AssertionHelper.NotNullOrEmpty(fileId, "fileId");
      // Throws InvalidOperationException before Initialize and ObjectDisposedException after
      // Dispose; neither is wrapped.
      this.AssertInitialized("get file stream");

      try
      {
        // No existence check is made first; only a FileSystemException from building the path or
        // opening the file is wrapped.
        var conversationFolderPath = this.GetConversationFolderPath(endpointId, conversationId);
        var filePath = this.GetFilePath(conversationFolderPath, fileId);

        Logger.Verbose("Getting file stream for file '{0}' in conversation '{1}' for endpoint '{2}' by opening file at '{3}'.", fileId, conversationId, endpointId, filePath);

        // The caller receives the open stream and is responsible for disposing it.
        return this.fileUtilities.OpenFileForReading(filePath);
      }
      catch (FileSystemException exception)
      {
        throw new FileTransferRepositoryException("Failed to retrieve file stream for file ID '" + fileId + "' in conversation '" + conversationId + "' for endpoint ID '" + endpointId + "'. See the inner exception for details.", exception);
      }
    }

    public async Task<long> SetFileStreamAsync(string endpointId, string conversationId, string fileId, Stream stream, CancellationToken cancellationToken)
    {
      AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");
      AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
      AssertionHelper.NotNullOrEmpty(fileId, "fileId");
      AssertionHelper.NotNull(stream, "stream");
      this.AssertInitialized("set file stream");

      try
      {
        var conversationFolderPath = this.GetConversationFolderPath(endpointId, conversationId);
        // The first write of a conversation creates its folder; later writes find it and skip
        // creation.
        this.CreateFolderIfNotExists(conversationFolderPath);

        var filePath = this.GetFilePath(conversationFolderPath, fileId);
        Logger.Verbose("Beginning copying stream for file '{0}' in conversation '{1}' for endpoint '{2}' to file path '{3}'.", fileId, conversationId, endpointId, filePath);

        // The write stream is disposed at the end of this block, before GetSize runs, so the size
        // is read after the writer is closed.
        using (var fileStream = this.fileUtilities.OpenFileForWriting(filePath))
        {
          // Cancellation surfaces as OperationCanceledException, which none of the catches below
          // handle; a partly written file stays until its conversation or endpoint folder is
          // removed.
          await stream.CopyToAsync(fileStream, StreamDefaultBufferSize, cancellationToken);
        }

        Logger.Verbose("Handling completion of copying stream for file '{0}' in conversation '{1}' for endpoint '{2}' to file path '{3}' by determining saved file size.", fileId, conversationId, endpointId, filePath);

        // This size becomes the size in the cache result.
        return await this.fileUtilities.GetSize(filePath);
      }
      catch (IOException exception)
      {
        // All four catches wrap with the same message, so callers handle only
        // FileTransferRepositoryException for these failures.
        throw new FileTransferRepositoryException("Failed to set the file stream for file ID '" + fileId + "' in conversation '" + conversationId + "' for endpoint ID '" + endpointId + "'. See the inner exception for details.", exception);
      }
      catch (NotSupportedException exception)
      {
        throw new FileTransferRepositoryException("Failed to set the file stream for file ID '" + fileId + "' in conversation '" + conversationId + "' for endpoint ID '" + endpointId + "'. See the inner exception for details.", exception);
      }
      catch (FileSystemException exception)
      {
        throw new FileTransferRepositoryException("Failed to set the file stream for file ID '" + fileId + "' in conversation '" + conversationId + "' for endpoint ID '" + endpointId + "'. See the inner exception for details.", exception);
      }
      catch (InvalidOperationException exception)
      {
        throw new FileTransferRepositoryException("Failed to set the file stream for file ID '" + fileId + "' in conversation '" + conversationId + "' for endpoint ID '" + endpointId + "'. See the inner exception for details.", exception);
      }
    }

    public void RemoveConversationFiles(string endpointId, string conversationId)
    {
      AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");
      AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
      // Requires the Initialized state, so a removal after Dispose throws instead of being
      // skipped.
      this.AssertInitialized("remove conversation");

      try
      {
        var conversationFolderPath = this.GetConversationFolderPath(endpointId, conversationId);

        // A conversation that never stored a file has no folder; that case is logged and skipped.
        if (!this.fileUtilities.DirectoryExists(conversationFolderPath))
        {
          Logger.Verbose("Skipping removing conversation directory for conversation '{0}' and endpoint '{1}' in private file transfer repository as the directory at path '{2}' does not exist.", conversationId, endpointId, conversationFolderPath);
          return;
        }

        Logger.Verbose("Removing conversation for conversation '{0}' and endpoint '{1}' in private file transfer repository as the directory at path '{2}' exists.", conversationId, endpointId, conversationFolderPath);
        this.fileUtilities.DeleteDirectory(conversationFolderPath);
      }
      catch (FileSystemException exception)
      {
        // A FileSystemException is logged and swallowed, so the disposing caller never sees it.
        Logger.Error("Failed to remove private file transfer repository conversation directory for conversation '{0}' and endpoint '{1}'. See the exception for details.", exception, conversationId, endpointId);
      }
    }

    public void RemoveEndpointFiles(string endpointId)
    {
      AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");
      this.AssertInitialized("remove endpoint");

      try
      {
        var endpointFolderPath = this.GetEndpointFolderPath(endpointId);

        // When the endpoint folder is absent there is nothing to remove; the case is logged and
        // skipped.
        if (!this.fileUtilities.DirectoryExists(endpointFolderPath))
        {
          Logger.Verbose("Skipping removing endpoint directory for endpoint '{0}' in private file transfer repository as the directory at path '{1}' does not exist.", endpointId, endpointFolderPath);
          return;
        }

        Logger.Verbose("Removing endpoint directory for endpoint '{0}' in private file transfer repository as the directory at path '{1}' exists.", endpointId, endpointFolderPath);
        this.fileUtilities.DeleteDirectory(endpointFolderPath);
      }
      catch (FileSystemException exception)
      {
        Logger.Error("Failed to remove private file transfer repository endpoint directory for endpoint '{0}'. See the exception for details.", exception, endpointId);
      }
    }

    /// <summary>
    /// Called by Initialize and Dispose; it empties the root through DeleteContentsOfDirectory
    /// instead of deleting the root itself, and logs failures instead of throwing.
    /// </summary>
    private void RemoveAllEndpointFolders()
    {
      try
      {
        // When reached from Dispose, Initialize may never have run, so the root may not exist.
        if (!this.fileUtilities.DirectoryExists(this.rootDirectory))
        {
          Logger.Verbose("Skipping removing all endpoint directories for private file transfer repository as the root directory at '{0}' does not exist.", this.rootDirectory);
          return;
        }

        Logger.Verbose("Removing all endpoint directories for private file transfer repository located in root directory '{0}'.", this.rootDirectory);
        this.fileUtilities.DeleteContentsOfDirectory(this.rootDirectory);
      }
      catch (FileSystemException exception)
      {
        Logger.Error("Failed to remove all endpoint directories in private file transfer repository at '{0}'. See the exception for details.", exception, this.rootDirectory);
      }
    }

    /// <summary>
    /// Unlike the removals, a failure here is rethrown as FileTransferRepositoryException and stops
    /// the write.
    /// </summary>
    private void CreateFolderIfNotExists(string folderPath)
    {
      AssertionHelper.NotNullOrEmpty(folderPath, "folderPath");

      try
      {
        if (this.fileUtilities.DirectoryExists(folderPath))
        {
          Logger.Verbose("Skipping creating directory '{0}' in file transfer repository as it already exists.", folderPath);
          return;
        }

        Logger.Verbose("Creating directory '{0}' in file transfer repository as it does not exist.", folderPath);
        this.fileUtilities.CreateDirectory(folderPath);
      }
      catch (FileSystemException exception)
      {
        throw new FileTransferRepositoryException("Failed to create directory '" + folderPath + "' in file transfer respository. See the inner exception for details", exception);
      }
    }

    /// <summary>
    /// Each path helper joins one id onto the path of the level above with GetCombinedPath, using
    /// the id as the folder or file name.
    /// </summary>
    private string GetEndpointFolderPath(string endpointId)
    {
      AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");

      return this.fileUtilities.GetCombinedPath(this.rootDirectory, endpointId);
    }

    private string GetConversationFolderPath(string endpointId, string conversationId)
    {
      AssertionHelper.NotNullOrEmpty(endpointId, "endpointId");
      AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

      var endpointFolderPath = this.GetEndpointFolderPath(endpointId);
      return this.fileUtilities.GetCombinedPath(endpointFolderPath, conversationId);
    }

    private string GetFilePath(string conversationFolderPath, string fileId)
    {
      AssertionHelper.NotNullOrEmpty(conversationFolderPath, "conversationFolderPath");
      AssertionHelper.NotNullOrEmpty(fileId, "fileId");

      return this.fileUtilities.GetCombinedPath(conversationFolderPath, fileId);
    }

    /// <summary>
    /// Only Initialize calls this directly; the other public members reach it through
    /// AssertInitialized.
    /// </summary>
    private void AssertNotDisposed(string operationDescription)
    {
      AssertionHelper.NotNull(operationDescription, "operationDescription");

      if (this.stateMachine.State == FileTransferRepositoryState.Disposed)
      {
        throw new ObjectDisposedException("FileTransferRepository", "Cannot " + operationDescription + " as this instance has been disposed.");
      }
    }

    /// <summary>
    /// Disposal is checked before initialization, so after Dispose callers get
    /// ObjectDisposedException and in Initial they get InvalidOperationException.
    /// </summary>
    private void AssertInitialized(string operationDescription)
    {
      AssertionHelper.NotNull(operationDescription, "operationDescription");
      this.AssertNotDisposed(operationDescription);

      if (this.stateMachine.State != FileTransferRepositoryState.Initialized)
      {
        throw new InvalidOperationException("Cannot " + operationDescription + " as this instance has not been initialized.");
      }
    }
  }
}
