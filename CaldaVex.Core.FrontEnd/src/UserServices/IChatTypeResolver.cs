/*
 * Internal lookup that returns the ChatType for a chat id.
 */
using CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.FrontEnd.UserServices
{
    internal interface IChatTypeResolver
    {
        ChatType GetChatType(string chatId);
    }
}
