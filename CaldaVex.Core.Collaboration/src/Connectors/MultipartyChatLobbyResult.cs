/*
 * Join result that carries only a chat ID, checked for null or empty, with no participant list,
 * unlike MultipartyChatJoinResult.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatLobbyResult : IMultipartyChatJoinResult
   {
      public MultipartyChatLobbyResult(string chatId)
      {
         AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));

         ChatId = chatId;
      }

      public string ChatId { get; }

      public override string ToString()
      {
         return "[Multiparty Chat Lobby Result: Chat ID='" + ChatId + "']";
      }
   }
}
