/*
 * Turns contact additions and removals on the model into a bare DeltaChanged signal. It keeps no
 * record of which contact changed and offers no Flush or Revert, so listeners have to read the
 * contacts model itself. Dispose detaches both handlers.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Contacts;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Contacts
{
    internal sealed class ContactsDelta
        : IContactsDelta
    {
        public ContactsDelta(IContactsModel contactsModel)
        {
            AssertionHelper.NotNull(contactsModel, "contactsModel");

            this.contactsModel = contactsModel;

            this.contactsModel.ContactAdded += OnContactsModelContactAdded;
            this.contactsModel.ContactRemoved += OnContactsModelContactRemoved;
        }

        public event EventHandler<EventArgs> DeltaChanged;

        public void Dispose()
        {
            contactsModel.ContactAdded -= OnContactsModelContactAdded;
            contactsModel.ContactRemoved -= OnContactsModelContactRemoved;
        }

        /// <summary>
        /// Each event gets a new, empty EventArgs; nothing about the removed contact is passed on.
        /// </summary>
        private void OnContactsModelContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref DeltaChanged, new EventArgs());
        }

        private void OnContactsModelContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref DeltaChanged, new EventArgs());
        }

        private readonly IContactsModel contactsModel;
    }
}
