using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Contacts
{
    /// <summary>
    /// Provides a concrete implementation of the contacts model.
    /// </summary>
    internal sealed class ContactsModel : IContactsModel
    {
        /// <summary>
        /// Stores the contact user IDs in the model.
        /// </summary>
        private readonly HashSet<String> contacts;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactsModel"/> type.
        /// </summary>
        public ContactsModel()
        {
            // Ordinal case-insensitive comparison makes "Alice" and "alice" the same contact, so
            // adding one after the other throws as a duplicate.
            contacts = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Event signaled when a contact is added to the collection. The event context is that of the caller
        /// invoking a member using which the collection can potentially be changed. That is a contact is added
        /// or the application is disconnected at which point the contacts are cleared.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded;

        /// <summary>
        /// Event signaled when a contact is removed from the collection. The event context is that of the caller
        /// invoking a member using which the collection can potentially be changed. That is a contact is removed
        /// or the application is disconnected at which point the contacts are cleared.
        /// </summary>
        public event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        /// <summary>
        /// Adds a contact for a specified user ID.
        /// </summary>
        /// <param name="userId">The ID of the user for which to add a contact.</param>
        /// <exception cref="InvalidModelStateException">
        /// A contact for the specified user ID is already in the contacts collection.
        /// </exception>
        public void AddContact(String userId)
        {
            // The duplicate check runs before the event is raised, so a rejected add never
            // notifies subscribers.
            DoAddContact(userId);

            // The event arguments are built only through the factory passed to SafeRaise, after
            // the set has already changed.
            EventUtilities.SafeRaise(this, ContactAdded, () => new ContactAddedEventArgs(userId));
        }

        /// <summary>
        /// Adds a contact for a specified user ID as a result of it being added to the profile
        /// on the server and the contacts have been initialized. This will update the model without
        /// raising the added event.
        /// </summary>
        /// <param name="userId">The ID of the user for which to add a contact.</param>
        /// <exception cref="InvalidModelStateException">
        /// A contact for the specified user ID is already in the contacts collection.
        /// </exception>
        public void AddContactFromProfile(String userId)
        {
            // Shares the duplicate check with AddContact but raises no event, so profile loading
            // does not look like a user action to subscribers.
            DoAddContact(userId);
        }

        /// <summary>
        /// Retrieves the user IDs of all contacts in the model.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> where each item is the user ID of a contact. This will not be
        /// <see langword="null"/>, but may be empty.</returns>
        public IEnumerable<String> GetContacts()
        {
            // Returns the live set rather than a copy, so enumerating it while a contact is added
            // or removed will throw on the next step of the enumeration.
            return contacts;
        }

        /// <summary>
        /// Removes a contact for a specified user ID.
        /// </summary>
        /// <param name="userId">The ID of the user for the contact to remove.</param>
        /// <exception cref="InvalidModelStateException">
        /// A contact for the specified user ID could not be removed as no contact exists in contacts collection.
        /// </exception>
        public void RemoveContact(String userId)
        {
            // Removing a user that is not present is a model error here, unlike the desktop
            // contacts model, which only logs it.
            if (!contacts.Contains(userId))
            {
                throw new InvalidModelStateException(
                    "Cannot remove user '" + userId + "' from the contact list as it is not a member.");
            }

            contacts.Remove(userId);

            // Raised only after the set has been updated, so handlers that query the model see the
            // contact already gone.
            EventUtilities.SafeRaise(this, ContactRemoved, () => new ContactRemovedEventArgs(userId));
        }

        /// <summary>
        /// Adds the specified user ID to the contacts set.
        /// </summary>
        /// <param name="userId">The <see cref="String"/> identifier for the user being added.</param>
        /// <exception cref="InvalidModelStateException" >Throws if the user ID is already in the contacts collection.</exception>
        private void DoAddContact(String userId)
        {
            // Contains uses the ignore-case comparer, so a differently cased ID is reported as
            // already a member.
            if (contacts.Contains(userId))
            {
                throw new InvalidModelStateException(
                    "Cannot add user '" + userId + "' to the contact list as it is already a member.");
            }

            contacts.Add(userId);
        }
    }
}
