/*
 * Declares a conference invitation that can be delivered to a user, accepted or declined, and that
 * exposes its offered media types and its conversation. WrappedConferenceInvitationStatus lists
 * the outcome values from None to NotSupported.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedConferenceInvitation : IEventWrapper
    {
        event EventHandler<WrappedAutoAcceptNeededEventArgs> AutoAcceptNeeded;

        IEnumerable<string> AvailableMediaTypes { get; }
        bool IsImmediateAutoAcceptNeeded { get; }
        IWrappedConversation Conversation { get; }

        Task DeliverAsync(string userId, string message);
        Task AcceptAsync();
        /// <summary>
        /// Decline returns no Task, unlike DeliverAsync and AcceptAsync, so there is nothing to
        /// await.
        /// </summary>
        void Decline(WrappedConferenceInvitationDeclineOptions options);
    }

    public enum WrappedConferenceInvitationStatus
    {
        None,
        Accepted,
        Declined,
        DialOutRequested,
        NotSupported
    }
}
