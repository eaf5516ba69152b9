using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.ObjectModel;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate that a new state category has been
    /// added to the valid state categories list of the Skype for Business Online and management
    /// client through the Unified Communications Managed API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedCategoryNotificationReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedCategoryNotificationReceivedEventArgs"/> class.
        /// </summary>
        /// <param name="categories">A <see cref="Collection{T}"/> instance that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances.</param>
        /// <exception cref="ArgumentNullException"><paramref name="categories"/> is <see langword="null"/>.</exception>
        public WrappedCategoryNotificationReceivedEventArgs(Collection<IWrappedPresenceCategoryWithMetadata> categories)
        {
            // An empty collection is accepted; only null is rejected.
            AssertionHelper.NotNull(categories, nameof(categories));

            // The collection is mutable and shared by reference, so a handler that adds or removes
            // items changes it for every other handler.
            this.Categories = categories;
        }

        /// <summary>
        /// Gets the categories.
        /// </summary>
        /// <value>
        /// An <see cref="Collection{T}"/> value that contains <see cref="IWrappedPresenceCategoryWithMetadata"/> instances.
        /// </value>
        public Collection<IWrappedPresenceCategoryWithMetadata> Categories { get; }
    }
}
