/*
 * Fetches UserInfo asynchronously for the local user, and a read-only string-keyed dictionary of
 * UserInfo for several remote user ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IConversationParticipantsInformationManager
    {
        Task<UserInfo> GetLocalUserInfoAsync();

        Task<IReadOnlyDictionary<string, UserInfo>> GetRemoteUserInfoAsync(IEnumerable<string> remoteUserIds);
    }
}
