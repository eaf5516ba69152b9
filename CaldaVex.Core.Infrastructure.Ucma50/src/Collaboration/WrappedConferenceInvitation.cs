using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    /// <summary>
    /// Wraps a UCMA conference invitation and forwards its AutoAcceptNeeded event; callers must
    /// call UnregisterEventHandlers when done, since the constructor subscribes to the underlying
    /// invitation.
    /// </summary>
    internal sealed class WrappedConferenceInvitation : IWrappedConferenceInvitation
    {
        private readonly ConferenceInvitation conferenceInvitation;

        public WrappedConferenceInvitation(
            ConferenceInvitation conferenceInvitation,
            IWrappedConversation conversation)
            : this(conferenceInvitation)
        {
            // Uses the caller's conversation wrapper as given, so no second wrapper is created for
            // a conversation that is already wrapped.
            AssertionHelper.NotNull(conversation, "conversation");

            Conversation = conversation;
        }

        public WrappedConferenceInvitation(
            ConferenceInvitation conferenceInvitation, 
            IExecutionContext executionContext)
            : this(conferenceInvitation)
        {
            AssertionHelper.NotNull(executionContext, "executionContext");

            // Builds a new conversation wrapper from the invitation's own conversation, running
            // its events on the supplied execution context.
            Conversation = new WrappedConversation(this.conferenceInvitation.Conversation, executionContext);
        }

        private WrappedConferenceInvitation(ConferenceInvitation conferenceInvitation)
        {
            AssertionHelper.NotNull(conferenceInvitation, "conferenceInvitation");

            this.conferenceInvitation = conferenceInvitation;

            // Media types and the immediate auto-accept flag are read once here; later changes on
            // the invitation are not reflected.
            AvailableMediaTypes = this.conferenceInvitation.AvailableMediaTypes;
            IsImmediateAutoAcceptNeeded = this.conferenceInvitation.IsImmediateAutoAcceptNeeded;

            // This subscription keeps the wrapper reachable from the invitation until
            // UnregisterEventHandlers removes it.
            this.conferenceInvitation.AutoAcceptNeeded += OnAutoAcceptNeeded;
        }

        public event EventHandler<WrappedAutoAcceptNeededEventArgs> AutoAcceptNeeded;

        public IEnumerable<string> AvailableMediaTypes { get; private set; }

        public bool IsImmediateAutoAcceptNeeded { get; private set; }

        public IWrappedConversation Conversation { get; private set; }

        public Task DeliverAsync(string userId, string message)
        {
            // The message becomes the toast shown to the invited user.
            ConferenceInvitationDeliverOptions conferenceInvitationOptions = new ConferenceInvitationDeliverOptions { ToastMessage = new ToastMessage(message) };

            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(
                (c, s) => conferenceInvitation.BeginDeliver(userId, conferenceInvitationOptions, c, s),
                conferenceInvitation.EndDeliver,
                null));
        }

        public Task AcceptAsync()
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(
                conferenceInvitation.BeginAccept,
                conferenceInvitation.EndAccept,
                null));
        }

        public void Decline(WrappedConferenceInvitationDeclineOptions options)
        {
            // Decline is synchronous; the object-returning overload is used only to reuse the
            // exception wrapping, so the null result is discarded.
            ExceptionWrappingHelper.ExecuteAndWrapExceptions<object>(() =>
            {
                conferenceInvitation.Decline(options.ToUcma());
                return null;
            });
        }

        public void UnregisterEventHandlers()
        {
            conferenceInvitation.AutoAcceptNeeded -= OnAutoAcceptNeeded;
        }

        private void OnAutoAcceptNeeded(
            object sender,
            AutoAcceptNeededEventArgs acceptNeededEventArgs)
        {
            // The UCMA event arguments are not passed on; subscribers only learn that auto-accept
            // is needed.
            this.SafeRaise(ref AutoAcceptNeeded, new WrappedAutoAcceptNeededEventArgs());
        }
    }
}
