using System;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a contact added event. This event is only fired by multiple devices where a contact is either
	/// added on one device, and the other devices are notified of this event.
	/// </summary>
	public sealed class ContactAddedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="ContactAddedEventArgs"/> class.
		/// </summary>
		/// <param name="contact">The contact.</param>
		public ContactAddedEventArgs(IContactPreference contact) {
			 // A non-null contact is required.
			 CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(contact, nameof(contact));

			AddedContact = contact;
		}

		/// <summary>
		/// Gets the added <see cref="IContactPreference" />
		/// </summary>
		public IContactPreference AddedContact { get; }
	}
}
