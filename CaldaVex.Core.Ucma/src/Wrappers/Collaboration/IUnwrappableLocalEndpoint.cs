/*
 * Local endpoint wrapper that also exposes the inner endpoint object it wraps, covariant in both
 * the inner and the group chat endpoint types.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IUnwrappableLocalEndpoint<out TInnerEndpoint, out TGroupChatEndpoint> : IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>, IWrappedLocalEndpoint, IEventWrapper
        where TGroupChatEndpoint : IWrappedGroupChatEndpoint
    {
        TInnerEndpoint LocalEndpoint { get; }
    }
}
