/*
 * Event data for the start of a multiparty chat escalation that names the originating private
 * conversation. Both IDs are checked for null or empty, while the subject is stored unchecked and
 * may be null.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatEscalationStartedEventArgs : EventArgs
   {
      public MultipartyChatEscalationStartedEventArgs(string multipartyChatId, string originatorPrivateConversationId, string subject)
      {
         AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));
         AssertionHelper.NotNullOrEmpty(originatorPrivateConversationId, nameof(originatorPrivateConversationId));

         MultipartyChatId = multipartyChatId;
         OriginatorPrivateConversationId = originatorPrivateConversationId;
         Subject = subject;
      }

      public string MultipartyChatId { get; }
      public string OriginatorPrivateConversationId { get; }
      public string Subject { get; }
   }
}
