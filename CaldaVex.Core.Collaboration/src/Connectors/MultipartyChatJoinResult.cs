/*
 * Join result for a multiparty chat that gives the chat ID and the participant sequence. Both are
 * checked before storing. MultipartyChatLobbyResult implements the same interface but carries only
 * a chat ID.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatJoinResult : IMultipartyChatJoinResult
   {
      public MultipartyChatJoinResult(string chatId, [NotNull] IEnumerable<MultipartyChatParticipant> participants)
      {
         AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
         AssertionHelper.NotNull(participants, nameof(participants));

         ChatId = chatId;
         Participants = participants;
      }

      public string ChatId { get; }
      public IEnumerable<MultipartyChatParticipant> Participants { get; }

      public override string ToString()
      {
         // Participants is enumerated twice here, once by Count() and once by string.Join, so a
         // lazy sequence is evaluated twice per call.
         return "[Multiparty Chat Join Result: Chat ID='" + ChatId + "', Participant Count='" + Participants.Count() + "', Participants='" + string.Join(", ", Participants) + "']";
      }
   }
}
