/*
 * Event data holding one multiparty chat ID, checked for null or empty, and raised when a chat
 * lobby is entered.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class MultipartyChatLobbyEnteredEventArgs : EventArgs
   {
      public MultipartyChatLobbyEnteredEventArgs(string chatId)
      {
         AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));

         MultipartyChatId = chatId;
      }

      public string MultipartyChatId { get; }
   }
}
