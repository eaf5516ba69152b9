/*
 * Fetches UserInfo for one remote user id asynchronously.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IRemoteUserInformationProvider
    {
        Task<UserInfo> GetRemoteUserInfoAsync(string remoteUserId);
    }
}
