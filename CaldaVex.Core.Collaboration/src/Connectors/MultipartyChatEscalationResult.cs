/*
 * Immutable result of escalating to a multiparty chat. It holds the chat ID, its participants and
 * a dictionary of invitation tasks keyed by string. The constructor checks the ID for null or
 * empty and both collections for null, then keeps the references as passed, so later changes to a
 * mutable source collection show through.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatEscalationResult
   {
      public MultipartyChatEscalationResult(string multipartyChatId,
                                            [NotNull] IEnumerable<MultipartyChatParticipant> participants,
                                            [NotNull] IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> invitations)
      {
         AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));
         AssertionHelper.NotNull(participants, nameof(participants));
         AssertionHelper.NotNull(invitations, nameof(invitations));

         MultipartyChatId = multipartyChatId;
         Participants = participants;
         Invitations = invitations;
      }

      public string MultipartyChatId { get; }
      public IEnumerable<MultipartyChatParticipant> Participants { get; }
      public IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> Invitations { get; }
   }
}
