/*
 * Passes every contact preference call and event subscription straight through to the wrapped
 * provider. The only additions are null checks on the add and remove arguments. Handlers for
 * ContactAdded and ContactRemoved are attached to the provider's own events, so they see whatever
 * sender and arguments the provider raises. Disposing the strategy disposes the provider, so the
 * strategy takes ownership of it.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    internal sealed class ContactPreferencesLoadSaveStrategy : IContactPreferencesLoadSaveStrategy
    {
        /// <summary>
        /// The single provider that receives all work; it is disposed together with this strategy.
        /// </summary>
        private readonly IContactPreferencesProvider contactPreferencesProvider;

        public ContactPreferencesLoadSaveStrategy(IContactPreferencesProvider contactPreferencesProvider)
        {
            AssertionHelper.NotNull(contactPreferencesProvider, "contactPreferencesProvider");

            this.contactPreferencesProvider = contactPreferencesProvider;
        }

        /// <summary>
        /// The handler is stored on the provider's event, so unsubscribing must also go through
        /// this accessor to reach the same invocation list.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded
        {
            add { contactPreferencesProvider.ContactAdded += value; }
            remove { contactPreferencesProvider.ContactAdded -= value; }
        }

        public event EventHandler<ContactRemovedEventArgs> ContactRemoved
        {
            add { contactPreferencesProvider.ContactRemoved += value; }
            remove { contactPreferencesProvider.ContactRemoved -= value; }
        }

        /// <summary>
        /// Ownership of the provider passes to this strategy here, so the provider must not be
        /// disposed again by another holder.
        /// </summary>
        public void Dispose()
        {
            contactPreferencesProvider.Dispose();
        }

        /// <summary>
        /// Returns the provider's task unchanged, so load failures surface through it and
        /// forceLatest reaches the provider as given.
        /// </summary>
        public System.Threading.Tasks.Task<IEnumerable<IContactPreference>> LoadContactsAsync(bool forceLatest)
        {
            return contactPreferencesProvider.LoadContactsAsync(forceLatest);
        }

        public System.Threading.Tasks.Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contacts)
        {
            AssertionHelper.NotNull(contacts, "contacts");

            return contactPreferencesProvider.AddContactsAsync(contacts);
        }

        public System.Threading.Tasks.Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds)
        {
            AssertionHelper.NotNull(contactIds, "contactIds");

            return contactPreferencesProvider.RemoveContactsAsync(contactIds);
        }
    }
}
