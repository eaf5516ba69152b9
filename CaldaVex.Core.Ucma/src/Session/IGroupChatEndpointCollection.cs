/*
 * Read-only view over group chat endpoints, which can be looked up by address or listed in full,
 * with a flag saying whether the collection is established.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IGroupChatEndpointCollection<out TGroupChatEndpoint>
        where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
    {
        bool IsEstablished { get; }

        TGroupChatEndpoint GetEndpoint(Uri address);
        IEnumerable<TGroupChatEndpoint> GetEndpoints();
    }
}
