using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a contact removed event. This event is only fired by multiple devices where a contact is either
	/// removed on one device, and the other devices are notified of this event.
	/// </summary>
	public sealed class ContactRemovedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="ContactRemovedEventArgs"/> class.
		/// </summary>
		/// <param name="contact">The contact.</param>
		public ContactRemovedEventArgs(IContactPreference contact) {
			// A non-null contact is required.
			AssertionHelper.NotNull(contact, nameof(contact));

			RemovedContact = contact;
		}

		/// <summary>
		/// Gets the removed <see cref="IContactPreference" />
		/// </summary>
		public IContactPreference RemovedContact { get; }
	}
}
