/*
 * An enabled invitation strategy that forwards every member to one invitation preferences
 * provider. It adds only a null check on the id passed to MarkInvitationsAsReadAsync. Event
 * subscriptions go straight to the provider, and disposing the strategy disposes the provider, so
 * the strategy owns it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal sealed class InvitationPreferencesLoadSaveStrategy : IInvitationPreferencesLoadSaveStrategy
    {
        private readonly IInvitationPreferencesProvider invitationPreferencesProvider;

        public InvitationPreferencesLoadSaveStrategy(IInvitationPreferencesProvider invitationPreferencesProvider)
        {
            AssertionHelper.NotNull(invitationPreferencesProvider, "invitationPreferencesProvider");

            this.invitationPreferencesProvider = invitationPreferencesProvider;
        }

        public event EventHandler<InvitationReceivedEventArgs> InvitationReceived
        {
            // The delegate is attached to the provider directly, so unsubscribing must pass the
            // same delegate instance to detach it there.
            add
            {
                invitationPreferencesProvider.InvitationReceived += value;
            }

            remove
            {
                invitationPreferencesProvider.InvitationReceived -= value;
            }
        }

        public event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead
        {
            add
            {
                invitationPreferencesProvider.InvitationMarkedAsRead += value;
            }

            remove
            {
                invitationPreferencesProvider.InvitationMarkedAsRead -= value;
            }
        }

        public void Dispose()
        {
            // Disposes the provider it was given, so the provider must not be shared with anything
            // that outlives this strategy.
            invitationPreferencesProvider.Dispose();
        }

        public Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            // forceLatest is passed through unchanged; how it is interpreted is up to the
            // provider.
            return invitationPreferencesProvider.LoadInvitationsAsync(forceLatest);
        }

        public Task MarkInvitationsAsReadAsync(IInvitationId invitationId)
        {
            // Checked here so a null id fails before reaching the provider.
            AssertionHelper.NotNull(invitationId, "invitationId");

            return invitationPreferencesProvider.MarkInvitationsAsReadAsync(invitationId);
        }
    }
}
