/*
 * Event data for a multiparty chat invitation: the chat ID, which is checked for null or empty, an
 * optional subject that may be null, and the active chat modalities.
 */
using System;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatInvitationReceivedEventArgs : EventArgs
   {
      public MultipartyChatInvitationReceivedEventArgs(string multipartyChatId, [CanBeNull] string subject, SupportedChatModalities activeModalities)
      {
         AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));

         MultipartyChatId = multipartyChatId;
         Subject = subject;
         ActiveModalities = activeModalities;
      }

      public string MultipartyChatId { get; }
      public string Subject { get; }
      public SupportedChatModalities ActiveModalities { get; }
   }
}
