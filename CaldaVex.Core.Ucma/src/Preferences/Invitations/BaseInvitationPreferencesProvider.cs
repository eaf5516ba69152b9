/*
 * Turns group chat room invitations into invitation preferences and raises InvitationReceived for
 * each new one, leaving loading and read-marking to subclasses. The constructor starts an async
 * wait on the resolver's promise and returns without waiting for it to finish. Once the group chat
 * endpoint is available, that wait subscribes to the endpoint's invitation event. Dispose and the
 * async subscription share DisposalFlag: whichever runs last makes sure the handler ends up
 * detached. Subclasses put their own cleanup in DoDispose, which runs after the handler is
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal abstract class BaseInvitationPreferencesProvider : IInvitationPreferencesProvider
    {
        protected BaseInvitationPreferencesProvider(IGroupChatEndpointResolver<IWrappedGroupChatEndpoint> groupChatEndpointResolver)
        {
            AssertionHelper.NotNull(groupChatEndpointResolver, "groupChatEndpointResolver");

            GroupChatEndpointResolver = groupChatEndpointResolver;
            DisposalFlag = new DisposalFlag("Invitation Preferences Provider");

            // Not awaited. The constructor returns at the first await inside, so the handler may
            // be attached after construction has finished, or even after Dispose.
            AwaitGroupChatEndpointAvailability();
        }

        public event EventHandler<InvitationReceivedEventArgs> InvitationReceived;

        protected DisposalFlag DisposalFlag 
        { 
            get; 
        }

        protected IGroupChatEndpointResolver<IWrappedGroupChatEndpoint> GroupChatEndpointResolver
        {
            get;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        public abstract event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        public abstract Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest);

        public abstract Task MarkInvitationsAsReadAsync(IInvitationId invitationId);

        /// <summary>
        /// Builds a preference from a room snapshot. Its metadata is the room name and participant
        /// count, its chat id is the room URI's AbsoluteUri normalized as a Group chat, and its id
        /// wraps the integer invitation id.
        /// </summary>
        protected static IInvitationPreference GetInvitation(IWrappedChatRoomInvitation chatRoomInvitation, bool isNew)
        {
            AssertionHelper.NotNull(chatRoomInvitation, "chatRoomInvitation");

            var invitationMetadata = new IInvitationMetadata[]
                                     {
                                         new CaldaVex.Core.Collaboration.Model.Invitations.DisplayNameMetadata(chatRoomInvitation.ChatRoomSnapshot.Name), 
                                         new UserCountMetadata(chatRoomInvitation.ChatRoomSnapshot.NumberOfParticipants)
                                     };

            var chatId = ChatIdHelper.NormalizeAndValidate(chatRoomInvitation.ChatRoomSnapshot.ChatRoomUri.AbsoluteUri, ChatType.Group);

            return new InvitationPreference(new GroupInvitationId(chatRoomInvitation.InvitationId), chatId, invitationMetadata.CreateEnumerable(), isNew);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the call for which TrySet succeeds goes on, so repeated Dispose calls do not
            // unsubscribe twice or run DoDispose again.
            if (!DisposalFlag.TrySet())
            {
                return;
            }

            // Dependency is checked because Dispose can run before the endpoint is available. In
            // that case the async subscription detaches itself once it sees the flag set.
            if (GroupChatEndpointResolver.Dependency != null)
            {
                GroupChatEndpointResolver.Dependency.ChatRoomInvitationReceived -= OnChatRoomInvitationReceived;
            }

            DoDispose();
        }

        protected virtual void DoDispose()
        {
        }

        protected virtual void OnChatRoomInvitationReceived(object sender, WrappedChatRoomInvitationEventArgs chatRoomInvitationEventArgs)
        {
            // isNew is true here because this path only handles invitations pushed by the
            // endpoint, not loaded ones.
            var invitation = GetInvitation(chatRoomInvitationEventArgs.Invitation, isNew: true);

            Logger.Verbose("Handling receipt of new invitation '{0}' by raising invitation received event.", invitation);

            EventUtilities.SafeRaise(this, ref InvitationReceived, new InvitationReceivedEventArgs(invitation));
        }

        protected void AssertGroupChatEndpointEstablished(string operationName)
        {
            AssertionHelper.NotNull(operationName, "operationName");

            // For example, operationName "load invitations" gives "Cannot load invitations as the
            // group chat endpoint is not established."
            if (!GroupChatEndpointResolver.EndpointIsEstablished)
            {
                throw new InvalidOperationException(string.Format("Cannot {0} as the group chat endpoint is not established.", operationName));
            }
        }

        private async void AwaitGroupChatEndpointAvailability()
        {
            if (!GroupChatEndpointResolver.Promise.IsCompleted)
            {
                Logger.Verbose("Waiting for group chat endpoint availability before initializing invitation event handlers.");

                await GroupChatEndpointResolver.Promise;

                Logger.Verbose("Continuing with initialization of invitation event handlers as the group chat endpoint is now available.");
            }
            else
            {
                Logger.Verbose("Initializing invitation event handlers immediately as the group chat endpoint is already available.");
            }

            // Subscribing before checking the flag covers a Dispose that ran during the await.
            // Without the check afterwards, the handler would stay attached to a disposed
            // provider.
            GroupChatEndpointResolver.Dependency.ChatRoomInvitationReceived += OnChatRoomInvitationReceived;

            if (DisposalFlag.IsSet)
            {
                GroupChatEndpointResolver.Dependency.ChatRoomInvitationReceived -= OnChatRoomInvitationReceived;
            }
        }
    }
}
