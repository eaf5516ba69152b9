namespace CaldaVex.Core.FrontEnd.UserServices.Model.Contacts
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Concurrent;

    /// <summary>
    /// An in-memory representation of the local user's contact list.
    internal interface IContactsModel
    {
        /// <summary>
        /// Occurs when a single contact is added.
        event EventHandler<ContactAddedEventArgs> ContactAdded;

        /// <summary>
        /// Occurs when a single contact is removed.
        event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        /// <summary>
        /// Adds a user to the local user's contact list.
        /// <param name="userId">Id of the user.</param>
        void AddContact(string userId);

        /// <summary>
        /// Adds a user to the local user's contact list as a contact injected from
        /// the user profile. This indicates to the model that it should save its changes
        /// before going offline unrecognised.
        /// buggy behaviour in desktop clients such as null user profile contacts.
        /// <param name="userId">Id of the user.</param>
        void AddContactFromProfile(string userId);

        /// <summary>
        /// Gets all the contact ID's in the local user's contact list.
        IEnumerable<string> GetContacts();

        /// <summary>
        /// Removes a user from the user's contact list.
        /// <param name="userId">Id of the user.</param>
        void RemoveContact(string userId);
    }
}
