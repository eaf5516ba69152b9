using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Returns the results of removing contacts
	/// </summary>
	public sealed class RemoveContactsResult {
		/// <summary>
		/// Initializes a new instance of the <see cref="RemoveContactsResult"/> class.
		/// </summary>
		/// <param name="removedContacts">The removed contacts.</param>
		/// <param name="failedContacts">The failed contacts.</param>
		public RemoveContactsResult(IEnumerable<IContactPreference> removedContacts, IEnumerable<IContactPreference> failedContacts) {
			// Both lists are required. Either one may be empty.
			AssertionHelper.NotNull(removedContacts, nameof(removedContacts));
            AssertionHelper.NotNull(failedContacts, nameof(failedContacts));

			RemovedContacts = removedContacts;
			// Neither sequence is copied, so lazy sequences are evaluated again on each read.
			FailedContacts = failedContacts;
		}

		/// <summary>
		/// Gets the contacts that were successfully removed.
		/// </summary>
		public IEnumerable<IContactPreference> RemovedContacts { get; }
		/// <summary>
		/// Gets the contacts that failed to be removed.
		/// </summary>
		public IEnumerable<IContactPreference> FailedContacts { get; }
	}
}
