namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using System;

    /// <summary>
    /// A filter's identity and display name, plus the matcher that selects its messages.
    /// </summary>
    internal interface IFilterSettingsModel : IDisposable
    {
        /// <summary>
        /// Used as the key in the filter settings collection.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the type of the filter settings.
        IFilterType FilterType { get; }

        /// <summary>
        /// Gets the (possibly translated) name of the filter.
        string Name { get; }

        /// <summary>
        /// Owned by the settings model and disposed with it.
        /// </summary>
        IMessageMatcher MessageMatcher { get; }
    }
}
