using System;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Contacts
{
    /// <summary>
    /// Defines data for the <see cref="IContactsModel.ContactRemoved"/> event.
    /// </summary>
    internal sealed class ContactRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="contactId">
        /// The ID of the contact that was removed.
        /// </param>
        public ContactRemovedEventArgs(string contactId)
        {
            // A null ID is rejected here, so handlers of ContactRemoved can pass ContactId on
            // without checking it for null.
            AssertionHelper.NotNull(contactId, nameof(contactId));

            ContactId = contactId;
        }

        /// <summary>
        /// Gets the ID of the contact that was removed.
        /// </summary>
        public string ContactId { get; }
    }
}
