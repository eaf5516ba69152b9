/*
 * Creates a wrapped collaboration platform from initialization settings. It also derives a version
 * identifier from the supported modalities and an authentication mode from the same settings type.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Both type parameters are covariant and carry the same constraints as on the platform this
    /// factory creates, so the returned platform's types match the factory's.
    /// </summary>
    public interface ICollaborationPlatformFactory<out TLocalEndpoint, out TGroupChatEndpoint>
        where TLocalEndpoint : IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
        where TGroupChatEndpoint : IWrappedGroupChatEndpoint
    {
        IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> CreatePlatform(AbstractPlatformInitializationSettings platformInitializationSettings);

        string GetVersionIdentifier(SupportedModalities supportedModalities);

        AuthenticationMode GetAuthenticationMode(AbstractPlatformInitializationSettings platformInitializationSettings);
    }
}
