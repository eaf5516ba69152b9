/*
 * Two interfaces with the same members, for loading contact preferences, adding and removing
 * contacts, and raising an event for each add or removal. Add and remove calls return result
 * objects rather than a bare Task. Both interfaces are disposable, so whoever owns an instance
 * must dispose it to end its use.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    internal interface IContactPreferencesProvider : IDisposable
    {
        event EventHandler<ContactAddedEventArgs> ContactAdded;
        event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        Task<IEnumerable<IContactPreference>> LoadContactsAsync(bool forceLatest);

        Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contactsToAdd);

        Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds);
    }

    /// <summary>
    /// The public load/save strategy matches the internal provider member for member, so a provider
    /// can hand each call to a strategy unchanged.
    /// </summary>
    public interface IContactPreferencesLoadSaveStrategy : IDisposable
    {
        event EventHandler<ContactAddedEventArgs> ContactAdded;
        event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        Task<IEnumerable<IContactPreference>> LoadContactsAsync(bool forceLatest);

        Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contacts);

        Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds);
    }
}
