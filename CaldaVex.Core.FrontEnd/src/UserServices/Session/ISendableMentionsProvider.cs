/*
 * Gives sendable mentions for a chat id and search term; the provider is IDisposable.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    internal interface ISendableMentionsProvider : IDisposable
    {
        IEnumerable<SendableMention> GetMentions(string chatId, string searchTerm);
    }
}
