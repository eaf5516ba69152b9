/*
 * Declares a disposable connector exposing one local endpoint and a sequence of group chat
 * endpoints.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma
{
    public interface IUcmaConnector<out TLocalEndpoint, out TGroupChatEndpoint> : IShimmableConnector, IConnector, System.IDisposable
    {
        TLocalEndpoint LocalEndpoint { get; }

        IEnumerable<TGroupChatEndpoint> GroupChatEndpoints { get; }
    }
}
