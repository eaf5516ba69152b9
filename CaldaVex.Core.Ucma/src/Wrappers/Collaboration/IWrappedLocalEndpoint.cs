/*
 * Declares the local endpoint that exposes the other wrappers. It is established and terminated,
 * and reports state changes and incoming conference invitations. It exposes its owner, domain,
 * inner endpoint, presence and conference services, and creates conversations and remote presence
 * views. Incoming calls are handled by registering one delegate per call type. Provisioning data
 * and media relay tokens are fetched asynchronously.
 */
using System;

using System.Threading.Tasks;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedLocalEndpoint : IEventWrapper
    {
        event EventHandler<WrappedLocalEndpointStateChangedEventArgs> StateChanged;
        event EventHandler<WrappedConferenceInvitationReceivedEventArgs> ConferenceInvitationReceived;

        string OwnerUri { get; }
        string OwnerDisplayName { get; }

        string DefaultDomain { get; }
        IWrappedRealTimeEndpoint InnerEndpoint { get; }
        IWrappedRemotePresence RemotePresence { get; }
        IWrappedUserEndpointPresenceServices PresenceServices { get; }
        IWrappedLocalOwnerPresence LocalOwnerPresence { get; }

        WrappedLocalEndpointState State { get; }

        IWrappedConferenceServices ConferenceServices { get; }

        IWrappedRemotePresenceView CreateRemotePresenceView();

        Task EstablishAsync();
        Task TerminateAsync();
        Task<WrappedProvisioningData> GetProvisioningDataAsync();

        /// <summary>
        /// The overloads differ only by the delegate's argument type. A lambda whose parameter type
        /// is not written out is therefore ambiguous here, so give the parameter type to pick the
        /// instant messaging, file transfer or audio overload.
        /// </summary>
        void RegisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>> incomingCallDelegate);
        void UnregisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>> incomingCallDelegate);
        void RegisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedFileTransferCall>> fileTransferCallDelegate);
        void UnregisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedFileTransferCall>> fileTransferCallDelegate);
        void RegisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedAudioCall>> audioCallDelegate);
        void UnregisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedAudioCall>> audioCallDelegate);

        IWrappedConversation CreateConversation(string subject, string conversationId);

        Task<WrappedMediaRelayToken> GetMediaRelayTokenAsync();
    }

    /// <summary>
    /// Members take values from 0 in declaration order, so default(WrappedLocalEndpointState) is
    /// Established rather than Idle.
    /// </summary>
    public enum WrappedLocalEndpointState
    {
        Established,
        Establishing,
        Terminated,
        Terminating,
        Idle,
        Reestablishing
    }

    /// <summary>
    /// None is first, so it is this enum's default value.
    /// </summary>
    public enum WrappedLocalEndpointStateTransitionReason
    {
        None,
        TooManyActiveEndpoints,
        OwnerDisabledOrRemoved,
        RegistrationRefreshSucceeded,
        RegistrationRefreshFailed,
        ServerDiscoveryFailed
    }
}
