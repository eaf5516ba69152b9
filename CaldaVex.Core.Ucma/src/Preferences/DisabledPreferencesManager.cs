/*
 * Implements the preferences manager for an endpoint that has no preferences support. Every event
 * accessor ignores its handler, so subscribing is harmless and nothing is ever raised. Every load,
 * delta update and full overwrite method throws NotSupportedException. Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class DisabledPreferencesManager : IPreferencesManager
    {
        /// <summary>
        /// One shared message, so every unsupported call reports the same text.
        /// </summary>
        private const string preferencesNotSupportedMessage = "Preferences operations are not supported by the current endpoint.";

        /// <summary>
        /// The empty add and remove bodies discard handlers rather than storing them, so no event
        /// on this class can fire.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded { add { } remove { } }
        public event EventHandler<ContactRemovedEventArgs> ContactRemoved { add { } remove { } }

        public event EventHandler<GroupAddedEventArgs> GroupAdded { add { } remove { } }
        public event EventHandler<GroupRemovedEventArgs> GroupRemoved { add { } remove { } }
        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead { add { } remove { } }

        public event EventHandler<FilterAddedEventArgs> FilterAdded { add { } remove { } }
        public event EventHandler<FilterRemovedEventArgs> FilterRemoved { add { } remove { } }
        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated { add { } remove { } }

        public event EventHandler<InvitationReceivedEventArgs> InvitationReceived { add { } remove { } }
        public event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead { add { } remove { } }

        #region Data Retrieval

        /// <summary>
        /// These methods are not async, so the exception is thrown at the moment of the call rather
        /// than stored in a returned task; a caller that only keeps the task without awaiting it
        /// still sees the throw.
        /// </summary>
        public Task<IDockStructure> LoadDockAsync(bool forceLatest)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task<IEnumerable<IGroupPreference>> LoadGroupPreferencesAsync(bool forceLatest)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task<IEnumerable<IContactPreference>> LoadContactPreferencesAsync(bool forceLatest)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task<IEnumerable<IFilterPreference>> LoadFilterPreferencesAsync(bool forceLatest)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task<IDictionary<string, string>> LoadCustomPreferencesAsync(IEnumerable<string> preferences, bool forceLatest)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        #endregion

        #region Updates

        #region Delta Updates

        /// <summary>
        /// Delta updates behave like the loads: none changes any state, and each throws before
        /// returning a task.
        /// </summary>
        public Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contacts)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task RemoveGroupsAsync(IEnumerable<string> groupIds)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task MarkInvitationsAsReadAsync(IInvitationId lastReadInvitationId)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task AddFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task RemoveFiltersAsync(IEnumerable<string> filterIds)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        #endregion

        #region Full Overwrite

        /// <summary>
        /// Full overwrite calls are rejected the same way, regardless of the dock structure or
        /// dictionary passed in, including null.
        /// </summary>
        public Task SaveDockAsync(IDockStructure dockStructure)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        public Task SaveCustomPreferencesAsync(IDictionary<string, string> preferences)
        {
            throw new NotSupportedException(preferencesNotSupportedMessage);
        }

        #endregion

        #endregion

        /// <summary>
        /// Calling this any number of times has no effect.
        /// </summary>
        public void Dispose()
        {
            // Nothing to do - no disposable resources yet
        }
    }
}
