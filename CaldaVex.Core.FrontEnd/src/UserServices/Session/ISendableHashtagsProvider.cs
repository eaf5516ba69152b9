/*
 * Gives the hashtags that can be sent in a chat, given a search term.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    internal interface ISendableHashtagsProvider
    {
        IEnumerable<string> GetHashtags(string chatId, string searchTerm);
    }
}
