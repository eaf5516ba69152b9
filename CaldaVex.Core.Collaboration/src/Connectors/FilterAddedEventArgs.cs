using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Filters;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a Filter added event. This event is only fired by multiple devices where a Filter is either
	/// added on one device, and the other devices are notified of this event.
	/// </summary>
	public sealed class FilterAddedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterAddedEventArgs"/> class.
		/// </summary>
		/// <param name="filter">The Filter.</param>
		public FilterAddedEventArgs(IFilterPreference filter) {
			// A non-null filter is required.
			AssertionHelper.NotNull(filter, nameof(filter));

			AddedFilter = filter;
		}

		/// <summary>
		/// Gets the added <see cref="IFilterPreference" />
		/// </summary>
		public IFilterPreference AddedFilter { get; }
	}
}
