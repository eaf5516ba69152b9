/*
 * Declares room management services that fetch a chat room by its URI.
 */
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.Management
{
    public interface IWrappedChatRoomManagementServices
    {
        Task<WrappedChatRoom> GetChatRoomAsync(Uri chatRoomUri);
    }
}
