using System;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Contacts
{
    /// <summary>
    /// Defines data for the <see cref="IContactsModel.ContactAdded"/> event.
    /// </summary>
    internal sealed class ContactAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="contactId">
        /// The ID of the contact that was added.
        /// </param>
        public ContactAddedEventArgs(string contactId)
        {
            // A null ID is rejected here, so handlers of ContactAdded can use ContactId without
            // checking it for null.
            AssertionHelper.NotNull(contactId, nameof(contactId));

            ContactId = contactId;
        }

        /// <summary>
        /// Gets the ID of the contact that was added.
        /// </summary>
        public string ContactId { get; }
    }
}
