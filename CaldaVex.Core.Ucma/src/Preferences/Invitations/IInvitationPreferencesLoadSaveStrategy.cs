/*
 * Two interfaces with the same members, for loading invitation preferences and marking invitations
 * as read. Events report a received invitation and invitations marked as read. Marking takes a
 * single invitation id. Both interfaces are internal and disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal interface IInvitationPreferencesProvider : IDisposable
    {
        event EventHandler<InvitationReceivedEventArgs> InvitationReceived;
        event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest);
        Task MarkInvitationsAsReadAsync(IInvitationId invitationId);
    }

    /// <summary>
    /// Mirrors the provider's members one for one, so a provider can forward each call to it.
    /// </summary>
    internal interface IInvitationPreferencesLoadSaveStrategy : IDisposable
    {
        event EventHandler<InvitationReceivedEventArgs> InvitationReceived;
        event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest);
        Task MarkInvitationsAsReadAsync(IInvitationId invitationId);
    }
}
