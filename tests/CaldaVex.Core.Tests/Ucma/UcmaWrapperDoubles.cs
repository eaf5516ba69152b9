using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Ucma.Preferences.Database;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>A presence category instance as the local owner presence reports it.</summary>
    internal sealed class FakePresenceCategory : IWrappedPresenceCategoryWithMetadata
    {
        private readonly string data;

        public FakePresenceCategory(string name, long instanceId, int containerId, string data)
        {
            Name = name;
            InstanceId = instanceId;
            ContainerId = containerId;
            this.data = data;
        }

        public int ContainerId { get; }
        public int Expires { get; set; }
        public WrappedExpiryPolicy ExpiryPolicy { get; set; }
        public long InstanceId { get; }
        public string Name { get; }
        public DateTime PublishTime => new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public long Version => 1;
        public string CreateInnerDataXml() => data;
    }

    internal sealed class FakePresenceCategoryFactory : IWrappedPresenceCategoryFactory
    {
        public IWrappedPresenceCategoryWithMetadata CreatePresenceCategoryWithMetadata(string categoryName, long instanceId, int containerId) => new FakePresenceCategory(categoryName, instanceId, containerId, string.Empty);

        public IWrappedPresenceCategoryWithMetadata CreatePresenceCategoryWithMetadata(string categoryName, long instanceId, int containerId, string customPresenceCategoryXml, WrappedExpiryPolicy expiryPolicy) => new FakePresenceCategory(categoryName, instanceId, containerId, customPresenceCategoryXml);
    }

    /// <summary>Records what is published and deleted.</summary>
    internal sealed class FakeLocalOwnerPresence : IWrappedLocalOwnerPresence
    {
        public readonly List<IWrappedPresenceCategoryWithMetadata> Published = new List<IWrappedPresenceCategoryWithMetadata>();
        public readonly List<IWrappedPresenceCategoryWithMetadata> Deleted = new List<IWrappedPresenceCategoryWithMetadata>();

        public event EventHandler<WrappedCategoryNotificationReceivedEventArgs> CategoryNotificationReceived;
        public event EventHandler<WrappedLocalPresentityNotificationEventArgs> PresenceNotificationReceived;
        public event EventHandler<WrappedPresenceSubscriptionStateChangedEventArgs> PresenceSubscriptionStateChanged;
        public event EventHandler<WrappedSubscriberNotificationEventArgs> SubscriberNotificationReceived;

        public Task AcknowledgeSubscriberAsync(string subscriberId) => Task.CompletedTask;

        public Task PublishPresenceAsync(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories)
        {
            Published.AddRange(presenceCategories);
            return Task.CompletedTask;
        }

        public Task PublishPresenceNoteAsync(string userNote) => Task.CompletedTask;

        public Task DeletePresenceAsync(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories)
        {
            Deleted.AddRange(presenceCategories);
            return Task.CompletedTask;
        }

        public Task SubscribeAsync() => Task.CompletedTask;

        public void UnregisterEventHandlers()
        {
        }
    }

    /// <summary>A local endpoint; only what the tests reach is served.</summary>
    internal sealed class FakeLocalEndpoint : IWrappedLocalEndpoint
    {
        public readonly FakeLocalOwnerPresence OwnerPresence = new FakeLocalOwnerPresence();
        public Func<string, string, IWrappedConversation> ConversationFactory;
        public Func<Task<WrappedMediaRelayToken>> MediaRelayToken;

        public event EventHandler<WrappedLocalEndpointStateChangedEventArgs> StateChanged;
        public event EventHandler<WrappedConferenceInvitationReceivedEventArgs> ConferenceInvitationReceived;

        public string OwnerUri => "sip:me@example.test";
        public string OwnerDisplayName => "Me";
        public string DefaultDomain => "example.test";
        public IWrappedRealTimeEndpoint InnerEndpoint => throw new NotSupportedException();
        public IWrappedRemotePresence RemotePresence => throw new NotSupportedException();
        public IWrappedUserEndpointPresenceServices PresenceServices => throw new NotSupportedException();
        public IWrappedLocalOwnerPresence LocalOwnerPresence => OwnerPresence;
        public WrappedLocalEndpointState State => WrappedLocalEndpointState.Established;
        public IWrappedConferenceServices ConferenceServices => throw new NotSupportedException();
        public IWrappedRemotePresenceView CreateRemotePresenceView() => throw new NotSupportedException();
        public Task EstablishAsync() => Task.CompletedTask;
        public Task TerminateAsync() => Task.CompletedTask;
        public Task<WrappedProvisioningData> GetProvisioningDataAsync() => throw new NotSupportedException();
        public void RegisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>> incomingCallDelegate) { }
        public void UnregisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>> incomingCallDelegate) { }
        public void RegisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedFileTransferCall>> fileTransferCallDelegate) { }
        public void UnregisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedFileTransferCall>> fileTransferCallDelegate) { }
        public void RegisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedAudioCall>> audioCallDelegate) { }
        public void UnregisterForIncomingCall(Action<WrappedCallReceivedEventArgs<IWrappedAudioCall>> audioCallDelegate) { }
        public IWrappedConversation CreateConversation(string subject, string conversationId) => ConversationFactory(subject, conversationId);
        public Task<WrappedMediaRelayToken> GetMediaRelayTokenAsync() => MediaRelayToken?.Invoke() ?? throw new NotSupportedException();
        public void UnregisterEventHandlers() { }
    }

    /// <summary>A preferences repository that holds one label and counts its saves.</summary>
    internal sealed class LabelStore<TLabel> : IRepositoryStrategy<TLabel>
    {
        private readonly TLabel label;

        public LabelStore(TLabel label) => this.label = label;

        public int Saves { get; private set; }

        public Task<TLabel> GetAsync(bool forceLatest) => Task.FromResult(label);

        public Task SetAsync(TLabel value)
        {
            Saves++;
            return Task.CompletedTask;
        }
    }
}
