using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Filters;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a Filter updated event. This event is only fired by multiple devices where a Filter is either
	/// updated on one device, and the other devices are notified of this event.
	/// </summary>
	public sealed class FilterUpdatedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterUpdatedEventArgs"/> class.
		/// </summary>
		/// <param name="filter">The Filter.</param>
		public FilterUpdatedEventArgs(IFilterPreference filter) {
			// A non-null filter is required.
			AssertionHelper.NotNull(filter, nameof(filter));

			UpdatedFilter = filter;
		}

		/// <summary>
		/// Gets the updated <see cref="IFilterPreference" />
		/// </summary>
		public IFilterPreference UpdatedFilter { get; }
	}
}
