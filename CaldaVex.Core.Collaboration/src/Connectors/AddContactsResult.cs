using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Returns the results of adding contacts
	/// </summary>
	public sealed class AddContactsResult {
		/// <summary>
		/// Initializes a new instance of the <see cref="AddContactsResult"/> class.
		/// </summary>
		/// <param name="addedContacts">The added contacts.</param>
		/// <param name="failedContacts">The failed contacts.</param>
		public AddContactsResult(IEnumerable<IContactPreference> addedContacts, IEnumerable<IContactPreference> failedContacts) {
			// Both lists are required. Either one may be empty, for example when every contact
			// succeeds.
			CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(addedContacts, nameof(addedContacts));
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(failedContacts, nameof(failedContacts));

			AddedContacts = addedContacts;
			// Neither sequence is copied, so lazy sequences are evaluated again on each read.
			FailedContacts = failedContacts;
		}

		/// <summary>
		/// Gets the contacts that were successfully added.
		/// </summary>
		public IEnumerable<IContactPreference> AddedContacts { get; }
		/// <summary>
		/// Gets the contacts that failed to be added.
		/// </summary>
		public IEnumerable<IContactPreference> FailedContacts { get; }
	}
}
