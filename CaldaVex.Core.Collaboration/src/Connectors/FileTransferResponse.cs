using System.Collections.Generic;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   /// <summary>
   /// Reply to a file transfer request, tied to that request through FileId.
   /// </summary>
   public sealed class FileTransferResponse
   {
      public FileTransferResponse([NotNull] IFileId fileId, [NotNull] string chatId, [NotNull] IEnumerable<IFileMetadata> metadata, [CanBeNull] IAsyncCompletionHandle completionHandle)
      {
         AssertionHelper.NotNull(fileId, nameof(fileId));
         // The chat ID is checked only for null, so an empty string is accepted.
         AssertionHelper.NotNull(chatId, nameof(chatId));
         AssertionHelper.NotNull(metadata, nameof(metadata));

         Metadata = metadata;
         ChatId = chatId;
         FileId = fileId;
         // The completion handle may be null, so callers must check before completing or failing
         // it.
         CompletionHandle = completionHandle;
      }

      /// <summary>
      /// Gets a collection of possible metadata for the file.
      /// </summary>
      public IEnumerable<IFileMetadata> Metadata { get; }

      /// <summary>
      /// Gets the ID of the chat to which the file will be sent.
      /// </summary>
      public string ChatId { get; }

      /// <summary>
      /// Gets an identifier that represents the file transfer, but not its
      /// whole-body contents. The file ID is used to identify a file transfer
      /// in order to bind the response to an issued request.
      /// </summary>
      public IFileId FileId { get; }

      /// <summary>
      /// Gets an asynchronous completion handle. Note that this value is
      /// nullable. An asynchronous completion handle is required to succeed
      /// or fail the progress and state of an outstanding transaction.
      /// </summary>
      public IAsyncCompletionHandle CompletionHandle { get; }

      public override string ToString()
      {
         // Joins the metadata into one string and prints a null handle as empty.
         return string.Format("[File Transfer Response: Chat ID='{0}', File ID='{1}', Metadata='{2}', Completion Handle='{3}']", ChatId, FileId, string.Join(", ", Metadata), CompletionHandle);
      }
   }
}
