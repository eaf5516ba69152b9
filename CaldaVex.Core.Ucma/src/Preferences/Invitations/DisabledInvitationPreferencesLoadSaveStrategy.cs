/*
 * A no-op invitation strategy for when invitations are turned off. Handlers are discarded, loading
 * yields nothing, and marking as read throws.
 */
namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Invitations;
    using CaldaVex.Core.Collaboration.Model.Preferences;

    internal sealed class DisabledInvitationPreferencesLoadSaveStrategy : IInvitationPreferencesLoadSaveStrategy
    {
        public event EventHandler<InvitationReceivedEventArgs> InvitationReceived
        {
            // Handlers are dropped, so these events never fire for subscribers.
            add { }
            remove { }
        }

        public event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead
        {
            add { }
            remove { }
        }

        public void Dispose()
        {
        }

        public Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            // A completed task with an empty collection, so callers get no invitations rather than
            // null.
            return Task.FromResult((IEnumerable<IInvitationPreference>)new Collection<IInvitationPreference>());
        }

        public Task MarkInvitationsAsReadAsync(IInvitationId invitationId)
        {
            // This throws synchronously from the call itself, not from a returned faulted task.
            throw new NotSupportedException("Marking invitations as read is not supported by disabled invitations.");
        }
    }
}
