/*
 * Endpoint publisher that receives a whole collection of group chat endpoints instead of a single
 * endpoint with its address.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IMultiGroupChatEndpointPublisher<TGroupChatEndpoint> : IEndpointPublisher
        where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
    {
        void SetEndpointCollection(IGroupChatEndpointCollection<TGroupChatEndpoint> endpointCollection);
    }
}
