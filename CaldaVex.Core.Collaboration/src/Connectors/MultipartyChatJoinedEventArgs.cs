/*
 * Event data for a joined multiparty chat: the chat ID, checked for null or empty, and the
 * participant sequence, checked for null and kept by reference.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatJoinedEventArgs : EventArgs
   {
      public MultipartyChatJoinedEventArgs(string chatId, [NotNull] IEnumerable<MultipartyChatParticipant> participants)
      {
         AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
         AssertionHelper.NotNull(participants, nameof(participants));

         ChatId = chatId;
         Participants = participants;
      }

      public string ChatId { get; }
      public IEnumerable<MultipartyChatParticipant> Participants { get; }
   }
}
