namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using System.Collections.Generic;

    /// <summary>
    /// Built-in filters: lists them, maps filter ids to their identifiers and creates their
    /// matchers.
    /// </summary>
    internal interface IWellKnownFiltersProvider
    {
        /// <summary>
        /// Gets the well-known filters.
        IEnumerable<WellKnownFilterDescriptor> WellKnownFilters { get; }

        /// <summary>
        /// Creates a message matcher for the specified well-known filter.
        /// <param name="wellKnownFilterIdentifier">The well-known filter identifier.</param>
        /// <returns>The message matcher.</returns>
        IMessageMatcher CreateMessageMatcher(WellKnownFilterIdentifier wellKnownFilterIdentifier);

        /// <summary>
        /// Gets the well-known filter identifier for the specified filter.
        /// <param name="filterId">The filter ID.</param>
        /// <returns>The well-known filter identifier.</returns>
        WellKnownFilterIdentifier GetWellKnownFilterIdentifier(string filterId);

        /// <summary>
        /// Check if the specified well-known filter has an unread count.
        /// <param name="wellKnownFilterIdentifier">The well-known filter identifier.</param>
        /// <returns>True if the well-known filter has an unread count.</returns>
        bool HasUnreadCount(WellKnownFilterIdentifier wellKnownFilterIdentifier);

        /// <summary>
        /// Determines whether the specified filter is a well-known filter.
        /// <param name="filterId">The filter ID.</param>
        /// <returns>True if the filter is a well-known filter.</returns>
        bool IsWellKnownFilter(string filterId);
    }
}
