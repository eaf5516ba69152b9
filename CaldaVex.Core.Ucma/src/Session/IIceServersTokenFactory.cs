/*
 * Builds an ICE servers token from a wrapped media relay token.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IIceServersTokenFactory
    {
        IceServersToken CreateIceServersToken(WrappedMediaRelayToken mediaRelayToken);
    }
}
