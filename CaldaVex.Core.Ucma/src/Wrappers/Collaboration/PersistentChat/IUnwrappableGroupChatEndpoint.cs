/*
 * Extends the group chat endpoint with an inner endpoint of type TInnerEndpoint, which is
 * covariant through out.
 */
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IUnwrappableGroupChatEndpoint<out TInnerEndpoint> : IWrappedGroupChatEndpoint, IEventWrapper
    {
        TInnerEndpoint GroupChatEndpoint { get; }
    }
}
