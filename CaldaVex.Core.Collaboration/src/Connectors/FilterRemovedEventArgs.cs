using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Filters;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a Filter removed event. This event is only fired by multiple devices where a Filter is either
	/// removed on one device, and the other devices are notified of this event.
	/// </summary>
	public sealed class FilterRemovedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterRemovedEventArgs"/> class.
		/// </summary>
		/// <param name="filter">The Filter.</param>
		public FilterRemovedEventArgs(IFilterPreference filter) {
			// A non-null filter is required.
			AssertionHelper.NotNull(filter, nameof(filter));

			RemovedFilter = filter;
		}

		/// <summary>
		/// Gets the removed <see cref="IFilterPreference" />
		/// </summary>
		public IFilterPreference RemovedFilter { get; }
	}
}
