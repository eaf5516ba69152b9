/*
 * Creates a local endpoint from connection, credential and initial presence settings.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Session
{
    /// <summary>
    /// The local endpoint type must produce group chat endpoints of the given group chat endpoint
    /// type, and both type parameters are covariant.
    /// </summary>
    internal interface ILocalEndpointFactory<out TLocalEndpoint, out TGroupChatEndpoint> 
        where TLocalEndpoint : IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
        where TGroupChatEndpoint : IWrappedGroupChatEndpoint
    {
        TLocalEndpoint CreateLocalEndpoint(IEndpointConnectionSettings endpointConnectionSettings,
                                                  IEndpointCredentialsSettings endpointCredentialsSettings,
                                                  IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings);
    }
}
