/*
 * Event data listing participant state changes within one multiparty chat. The chat ID is checked
 * for null or empty, and the change sequence is checked for null and kept by reference.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatParticipantsChangedEventArgs : EventArgs
   {
      public MultipartyChatParticipantsChangedEventArgs(string multipartyChatId, [NotNull] IEnumerable<MultipartyChatParticipantStateChange> participantChanges)
      {
         AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));
         AssertionHelper.NotNull(participantChanges, nameof(participantChanges));

         MultipartyChatId = multipartyChatId;
         ParticipantChanges = participantChanges;
      }

      public string MultipartyChatId { get; }
      public IEnumerable<MultipartyChatParticipantStateChange> ParticipantChanges { get; }
   }
}
