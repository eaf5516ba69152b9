/*
 * Asynchronously supplies a bundle of group chat endpoint addresses.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IGroupChatEndpointAddressProvider
    {
        Task<GroupChatEndpointAddressBundle> GetGroupChatEndpointAddressBundleAsync();
    }
}
