/*
 * Covers the group, chat-id and history calls of the legacy IConnector with matching signatures.
 * It adds RequestGroupInfoByName, which takes group names instead of ids. ChatEventAdded comes
 * from IShimHelper.
 */
using System;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface IShimGroupHelper : IShimHelper, IDisposable
    {
        void GetChatId(string chatName, ChatType chatType);

        void JoinGroup(string groupId);

        void LeaveGroup(string groupId);

        void RequestChatHistory(string chatId, int lines, string requestId);

        void RequestGroupInfo(string[] groupIds);

        void RequestGroupInfoByName(string[] groupNames);

        void RequestGroupList(string criteria);

        void SearchHistory(HistorySearchOptions options, string searchId);
    }
}
