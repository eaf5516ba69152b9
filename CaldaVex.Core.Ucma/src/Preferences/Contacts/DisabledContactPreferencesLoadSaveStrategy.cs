/*
 * Implements the contact preference strategy with contacts turned off. Loading yields an empty
 * sequence. Event subscriptions are discarded, so handlers never run. Any attempt to add or remove
 * contacts throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    public sealed class DisabledContactPreferencesLoadSaveStrategy : IContactPreferencesLoadSaveStrategy
    {
        /// <summary>
        /// The handler is dropped rather than stored, so subscribing is harmless and removing has
        /// nothing to undo.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded
        {
            add {}
            remove {}
        }

        public event EventHandler<ContactRemovedEventArgs> ContactRemoved
        {
            add {}
            remove {}
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns an already completed task without any I/O; forceLatest has no effect.
        /// </summary>
        public System.Threading.Tasks.Task<IEnumerable<IContactPreference>> LoadContactsAsync(bool forceLatest)
        {
            return System.Threading.Tasks.Task.FromResult(Enumerable.Empty<IContactPreference>());
        }

        /// <summary>
        /// The method is not async, so the exception is thrown at the call itself rather than being
        /// carried in a faulted task.
        /// </summary>
        public System.Threading.Tasks.Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contacts)
        {
            throw new NotSupportedException("Adding contacts is not supported by disabled contact preferences strategy.");
        }

        public System.Threading.Tasks.Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds)
        {
            throw new NotSupportedException("Removing contacts is not supported by disabled contact preferences strategy.");
        }
    }
}
