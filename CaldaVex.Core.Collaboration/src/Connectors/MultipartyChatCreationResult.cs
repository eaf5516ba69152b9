/*
 * Immutable result of creating a multiparty chat: its ID, its metadata and one invitation task per
 * key. The ID is checked for null or empty and both collections for null before storing. Each
 * invitation completes on its own, so callers await the individual tasks in Invitations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatCreationResult
   {
      public MultipartyChatCreationResult(string chatId, [NotNull] IEnumerable<IMultipartyChatMetadata> metadata, [NotNull] IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> invitations)
      {
         AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
         AssertionHelper.NotNull(metadata, nameof(metadata));
         AssertionHelper.NotNull(invitations, nameof(invitations));

         ChatId = chatId;
         Metadata = metadata;
         Invitations = invitations;
      }

      public string ChatId { get; }
      public IEnumerable<IMultipartyChatMetadata> Metadata { get; }
      public IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> Invitations { get; }

      public override string ToString()
      {
         // Only the dictionary keys are listed, so ToString never waits on or reads the invitation
         // tasks.
         return "[Multiparty Chat Creation Result: Chat ID='" + ChatId + "', InvitationsCount='" + Invitations.Count + "', Invitations='" + string.Join(", ", Invitations.Keys) + "']";
      }
   }
}
