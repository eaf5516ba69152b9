using System;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.AudioVideo;
using Microsoft.Rtc.Collaboration.PersistentChat;
using Microsoft.Rtc.Collaboration.Presence;
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    /// <summary>
    /// Wrapped version of <see cref="LocalEndpoint"/>.
    /// </summary>
    internal abstract class WrappedLocalEndpoint :
        IUnwrappableLocalEndpoint<LocalEndpoint, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>>,
        IWrappedGroupChatProducingLocalEndpoint<IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>>,
        IWrappedLocalEndpoint,
        IEventWrapper
    {
        /// <summary>
        /// Keeps track of the currently registered incoming call delegate for incoming Instant Messaging calls.
        /// </summary>
        private Action<WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>>
            currentIncomingInstantMessagingCallDelegate;

        /// <summary>
        /// Keeps track of the currently registered incoming call delegate for incoming File Transfer calls.
        /// </summary>
        private Action<WrappedCallReceivedEventArgs<IWrappedFileTransferCall>>
            currentIncomingFileTransferCallDelegate;

        /// <summary>
        /// Keeps track of the currently registered incoming call delegate for incoming Audio calls.
        /// </summary>
        private Action<WrappedCallReceivedEventArgs<IWrappedAudioCall>>
            currentIncomingAudioCallDelegate;


        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedLocalEndpoint"/> class.
        /// </summary>
        /// <param name="localEndpoint">The <see cref="LocalEndpoint" /> that is to be wrapped.</param>
        /// <param name="executionContext">The execution context in which to execute all callback code.</param>
        protected WrappedLocalEndpoint(LocalEndpoint localEndpoint, IExecutionContext executionContext)
        {
            // Both arguments are checked before anything is stored, so a failed check leaves no
            // event subscription on the wrapped endpoint.
            AssertionHelper.NotNull(localEndpoint, nameof(localEndpoint));
            AssertionHelper.NotNull(executionContext, nameof(executionContext));

            LocalEndpoint = localEndpoint;
            ExecutionContext = executionContext;
            // The owner presence wrapper shares this endpoint's execution context, so its
            // callbacks run in the same context as this class's events.
            LocalOwnerPresence =
                new WrappedLocalOwnerPresence(LocalEndpoint.LocalOwnerPresence, ExecutionContext);
            RemotePresence = new WrappedRemotePresence();

            // Subscriptions are made last, after every property is set, so a handler that fires at
            // once never sees a half-built wrapper. UnregisterEventHandlers removes them again.
            LocalEndpoint.StateChanged += OnLocalEndpointStateChanged;
            LocalEndpoint.ConferenceInvitationReceived += OnConferenceInvitationReceived;
        }

        public event EventHandler<WrappedLocalEndpointStateChangedEventArgs> StateChanged;

        public event EventHandler<WrappedConferenceInvitationReceivedEventArgs> ConferenceInvitationReceived;

        /// <summary>
        /// Gets the local endpoint.
        /// </summary>
        /// <value>The local endpoint.</value>
        public LocalEndpoint LocalEndpoint { get; }

        /// <summary>
        /// Gets the endpoint instance that the local endpoint communicates with. For application endpoints, this gets
        /// the client platform, while for user endpoints, this gets the user endpoint.
        /// </summary>
        /// <value>The inner real-time endpoint.</value>
        public IWrappedRealTimeEndpoint InnerEndpoint { get; protected set; }

        /// <summary>
        /// Gets the remote presence.
        /// </summary>
        /// <value>The remote presence.</value>
        public IWrappedRemotePresence RemotePresence { get; }

        /// <summary>
        /// Gets the URI assigned to this <see cref="LocalEndpoint" />.
        /// </summary>
        /// <value>The owner URI.</value>
        public string OwnerUri => LocalEndpoint.OwnerUri;

        /// <summary>
        /// Gets the name shown for this <see cref="LocalEndpoint" />. This is not the User Name or UPN.
        /// </summary>
        public string OwnerDisplayName => LocalEndpoint.OwnerDisplayName;

        /// <summary>
        /// Gets the default domain used for the URI of the <see cref="LocalEndpoint" />.
        /// </summary>
        public string DefaultDomain => LocalEndpoint.DefaultDomain;

        /// <summary>
        /// Gets the local owner presence.
        /// </summary>
        /// <value>The local owner presence.</value>
        public IWrappedLocalOwnerPresence LocalOwnerPresence { get; }

        /// <summary>
        /// Gets the presence services.
        /// </summary>
        /// <value>The presence services.</value>
        /// <remarks>The type of the return value is inconsistent with it's parent class, but this is to minimize the number of required calls to
        /// create a <see cref="LocalEndpointPresenceServices"/> instance.</remarks>
        public IWrappedUserEndpointPresenceServices PresenceServices { get; protected set; }

        /// <summary>
        /// Gets the state of the local endpoint.
        /// </summary>
        /// <value>The state.</value>
        public WrappedLocalEndpointState State => LocalEndpoint.State.ToWrapped();

        /// <summary>
        /// Gets the conference services.
        /// </summary>
        /// <value>The conference services.</value>
        public IWrappedConferenceServices ConferenceServices { get; protected set; }

        /// <summary>
        /// Gets the execution context that contains information about the current execution environment.
        /// </summary>
        /// <value>The execution context.</value>
        protected IExecutionContext ExecutionContext { get; }

        /// <summary>
        /// Unregisters the event handlers.
        /// </summary>
        /// <remarks>The unregistration of event handlers is needed because the underlying key pair container requires
        /// explicit unregistration of event handler delegates.</remarks>
        public virtual void UnregisterEventHandlers()
        {
            // These two removals must mirror the two subscriptions in the constructor. A handler
            // left attached keeps this wrapper reachable from the endpoint.
            LocalEndpoint.StateChanged -= OnLocalEndpointStateChanged;
            LocalEndpoint.ConferenceInvitationReceived -= OnConferenceInvitationReceived;
            ((IEventWrapper)InnerEndpoint).UnregisterEventHandlers();
            ((IEventWrapper)LocalOwnerPresence)?.UnregisterEventHandlers();
        }

        /// <summary>
        /// Creates a new local endpoint presence view.
        /// </summary>
        /// <returns>New remote presence view.</returns>
        public IWrappedRemotePresenceView CreateRemotePresenceView()
        {
            // Each call builds a new view on the same endpoint, so callers own and dispose each
            // view separately.
            return new WrappedRemotePresenceView(new RemotePresenceView(LocalEndpoint), ExecutionContext);
        }

        /// <summary>
        /// Establishes the local endpoint on the ucma platform. This method also starts sip signaling for the endpoint.
        /// NOTE: Make sure the platform is at least started before this method is called.
        /// </summary>
        public Task EstablishAsync()
        {
            // The platform must be started first. Faults from BeginEstablish or EndEstablish come
            // out through the exception wrapping helper, and the SIP response data is dropped.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task<SipResponseData>.Factory.FromAsync(LocalEndpoint.BeginEstablish, LocalEndpoint.EndEstablish, null));
        }

        /// <summary>
        /// Terminates this <see cref="LocalEndpoint" />.
        /// NOTE: This method is equivalent to calling <see cref="CollaborationPlatform.Shutdown(ShutdownOptions, IAsyncResult)"/> for this endpoint only. So the endpoint can be re-established by calling the <see cref="LocalEndpoint.Establish(SipResponseData)"/> method afterwards. Also, this method represents a departure from the synchronous behavior and every other asynchronous method in that any exceptions thrown will be handled by framework and will cause the application to crash.
        /// </summary>
        public Task TerminateAsync()
        {
            // Unlike the other async members, this call is not passed through the exception
            // wrapping helper, so EndTerminate exceptions reach the caller unwrapped.
            return Task.Factory.FromAsync(LocalEndpoint.BeginTerminate, LocalEndpoint.EndTerminate, null);
        }

        /// <summary>
        /// Gets the provisioning data for the local endpoint.
        /// </summary>
        public async Task<WrappedProvisioningData> GetProvisioningDataAsync()
        {
            // The wrapping helper runs before ToWrapped. A failed request throws a wrapped
            // exception and never reaches the conversion.
            return (await ExceptionWrappingHelper
                .ExecuteAndWrapExceptionsAsync(
                    () => Task<ProvisioningData>.Factory.FromAsync(
                        LocalEndpoint.BeginGetProvisioningData,
                        LocalEndpoint.EndGetProvisioningData,
                        null)))
                .ToWrapped();
        }

        /// <summary>
        /// Receives new instant messaging call invitations, allowing you to accept or decline the incoming call.
        /// </summary>
        /// <param name="incomingCallDelegate">The delegate that accepts a call.</param>
        public void RegisterForIncomingCall(
            Action<WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>> incomingCallDelegate)
        {
            // The delegate is stored before registering with the platform, so a call that arrives
            // right after registration already finds a target. A later call to this method
            // replaces the delegate. It does not add a second one.
            currentIncomingInstantMessagingCallDelegate = incomingCallDelegate;
            LocalEndpoint.RegisterForIncomingCall<InstantMessagingCall>(OnInstantMessagingCall);
        }

        /// <summary>
        /// Stops receiving new instant messaging call invitations.
        /// </summary>
        public void UnregisterForIncomingCall(
            Action<WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>> incomingCallDelegate)
        {
            // Only the platform registration is removed. The stored delegate and the parameter are
            // left as they are.
            LocalEndpoint.UnregisterForIncomingCall<InstantMessagingCall>(OnInstantMessagingCall);
        }

        /// <summary>
        /// Receives new file transfer call invitations, allowing you to accept or decline the incoming call.
        /// </summary>
        /// <param name="fileTransferCallDelegate">The delegate that accepts a call.</param>
        public void RegisterForIncomingCall(
            Action<WrappedCallReceivedEventArgs<IWrappedFileTransferCall>> fileTransferCallDelegate)
        {
            // Stored before registering, so an early file transfer call finds the delegate.
            // Registering again replaces the previous delegate.
            currentIncomingFileTransferCallDelegate = fileTransferCallDelegate;
            LocalEndpoint.RegisterForIncomingCall<FileTransferCall>(OnFileTransferCall);
        }

        /// <summary>
        /// Stops receiving new file transfer call invitations.
        /// </summary>
        public void UnregisterForIncomingCall(
            Action<WrappedCallReceivedEventArgs<IWrappedFileTransferCall>> fileTransferCallDelegate)
        {
            // The stored file transfer delegate stays in place. Only the platform registration is
            // removed.
            LocalEndpoint.UnregisterForIncomingCall<FileTransferCall>(OnFileTransferCall);
        }

        /// <summary>
        /// Receives new audio/video call invitations, allowing you to accept or decline the incoming call.
        /// </summary>
        /// <param name="audioCallDelegate">The delegate that accepts a call.</param>
        public void RegisterForIncomingCall(
            Action<WrappedCallReceivedEventArgs<IWrappedAudioCall>> audioCallDelegate)
        {
            // Audio calls are registered under the AudioVideoCall type. The stored delegate is set
            // first so that early invitations are delivered.
            currentIncomingAudioCallDelegate = audioCallDelegate;
            LocalEndpoint.RegisterForIncomingCall<AudioVideoCall>(OnAudioCall);
        }

        /// <summary>
        /// Stops receiving new audio/video call invitations.
        /// </summary>
        public void UnregisterForIncomingCall(
            Action<WrappedCallReceivedEventArgs<IWrappedAudioCall>> audioCallDelegate)
        {
            // This only removes the AudioVideoCall registration. The stored audio delegate stays
            // in place.
            LocalEndpoint.UnregisterForIncomingCall<AudioVideoCall>(OnAudioCall);
        }

        /// <summary>
        /// Creates a group chat endpoint.
        /// </summary>
        /// <param name="lookUpServerAddress">Pool FQDN etc.</param>
        /// <returns>
        /// The chat group endpoint.
        /// </returns>
        public IUnwrappableGroupChatEndpoint<PersistentChatEndpoint> CreateGroupChatEndpoint(
            Uri lookUpServerAddress)
        {
            // The same address goes to both the underlying endpoint and the wrapper, so a null
            // address is rejected here before either is built.
            AssertionHelper.NotNull(lookUpServerAddress, nameof(lookUpServerAddress));
            return new WrappedPersistentChatEndpoint(
                lookUpServerAddress,
                new PersistentChatEndpoint(lookUpServerAddress, LocalEndpoint),
                ExecutionContext);
        }

        /// <summary>
        /// Creates a conversation.
        /// </summary>
        /// <param name="subject">The subject.</param>
        /// <param name="conversationId">The conversation identifier.</param>
        /// <returns>The new conversation.</returns>
        public IWrappedConversation CreateConversation(string subject, string conversationId)
        {
            // Priority is always "Normal". Subject and Id pass through unchecked, so null values
            // go to ConversationSettings as they are.
            return new WrappedConversation(
                new Conversation(
                    LocalEndpoint,
                    new ConversationSettings
                    {
                        Priority = "Normal",
                        Subject = subject,
                        Id = conversationId
                    }),
                ExecutionContext);
        }

        /// <summary>
        /// Gets the media relay token.
        /// </summary>
        public async Task<WrappedMediaRelayToken> GetMediaRelayTokenAsync()
        {
            // The exception wrapping helper wraps faults from the internal token request.
            var result =
                await
                    ExceptionWrappingHelper
                        .ExecuteAndWrapExceptionsAsync(() => LocalEndpoint.GetMediaRelayTokenAsyncInternal());

            // A null token result returns null instead of failing in ToWrapped.
            return result?.ToWrapped();
        }

        private void OnInstantMessagingCall(
            object sender,
            CallReceivedEventArgs<InstantMessagingCall> callReceivedEventArgs)
        {
            // The field is copied to a local so that one consistent delegate is checked and
            // invoked, even if registration replaces it on another thread.
            Action<WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>> callDelegate =
                currentIncomingInstantMessagingCallDelegate;
            // If no delegate was ever set, the invitation is ignored here and left to the
            // platform.
            if (callDelegate == null)
            {
                return;
            }

            // The event args are converted inside the execution context, so the wrapped call is
            // created on the same context that runs the delegate.
            ExecutionContext.Run<object>(
                _ => callDelegate(callReceivedEventArgs.ToWrappedEventArgs(ExecutionContext)),
                null);
        }

        private void OnFileTransferCall(
            object sender,
            CallReceivedEventArgs<FileTransferCall> callReceivedEventArgs)
        {
            // The same local copy protects against the delegate being replaced between the null
            // check and the call.
            Action<WrappedCallReceivedEventArgs<IWrappedFileTransferCall>> callDelegate =
                currentIncomingFileTransferCallDelegate;
            if (callDelegate == null)
            {
                return;
            }

            // The file transfer delegate and the conversion of its args both run in the
            // application's execution context.
            ExecutionContext.Run<object>(
                _ => callDelegate(callReceivedEventArgs.ToWrappedEventArgs(ExecutionContext)),
                null);
        }

        private void OnAudioCall(
            object sender,
            CallReceivedEventArgs<AudioVideoCall> callReceivedEventArgs)
        {
            // A local snapshot is taken so the null check and the invocation use the same audio
            // delegate.
            Action<WrappedCallReceivedEventArgs<IWrappedAudioCall>> callDelegate =
                currentIncomingAudioCallDelegate;
            if (callDelegate == null)
            {
                return;
            }

            // The audio delegate runs in the application's execution context, not on the
            // platform's callback thread.
            ExecutionContext.Run<object>(
                _ => callDelegate(callReceivedEventArgs.ToWrappedEventArgs(ExecutionContext)),
                null);
        }

        private void OnLocalEndpointStateChanged(
            object sender,
            LocalEndpointStateChangedEventArgs localEndpointStateChangedEventArgs)
        {
            // The event is raised through ref, so SafeRaise reads the current handler list inside
            // the execution context. The args are converted before it is raised.
            ExecutionContext.Run(
                lescea => EventUtilities.SafeRaise(this, ref StateChanged, lescea.ToWrappedEventArgs()),
                localEndpointStateChangedEventArgs);
        }

        private void OnConferenceInvitationReceived(
            object sender,
            ConferenceInvitationReceivedEventArgs conferenceInvitationReceivedEventArgs)
        {
            // The args are passed as a factory, so the conversion runs only when SafeRaise calls
            // it inside the execution context.
            ExecutionContext.Run(
                cirea => EventUtilities.SafeRaise(
                    this,
                    ref ConferenceInvitationReceived,
                    () =>
                        cirea.ToWrappedEventArgs(
                            ExecutionContext)),
                conferenceInvitationReceivedEventArgs);
        }
    }
}
