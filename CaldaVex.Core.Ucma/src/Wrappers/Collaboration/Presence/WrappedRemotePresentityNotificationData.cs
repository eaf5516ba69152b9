using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that contains presence information about a remote presentity in Microsoft
    /// Skype for Business Online and management client through the Unified Communications Managed
    /// API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedRemotePresentityNotificationData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedRemotePresentityNotificationData"/> class.
        /// </summary>
        /// <param name="uri">The unique address of a remote user or group.</param>
        /// <param name="categories">An <see cref="IEnumerable{T}"/> that contains the presence categories that are associated with a remote presentity.</param>
        /// <param name="presenceData">An <see cref="WrappedPidfDocument"/> value that represents the details of a user's presence state.</param>
        /// <param name="sourceNetwork">A <see cref="WrappedSourceNetwork"/> value that specifies the source network of a notification.</param>
        public WrappedRemotePresentityNotificationData(string uri, IEnumerable<IWrappedPresenceCategoryWithMetadata> categories, WrappedPidfDocument presenceData, WrappedSourceNetwork sourceNetwork)
        {
            // Both the URI and the categories are required, while the presence data may be null.
            AssertionHelper.NotNull(uri, nameof(uri));
            AssertionHelper.NotNull(categories, nameof(categories));

            this.Uri = uri;
            this.Categories = categories;
            this.PresenceData = presenceData;
            // The source network is an enum and is not range-checked.
            this.SourceNetwork = sourceNetwork;
        }

        /// <summary>
        /// Gets the unique address of a remote user or group.
        /// </summary>
        public string Uri { get; }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> that contains the presence categories that are associated with a remote presentity.
        /// </summary>
        public IEnumerable<IWrappedPresenceCategoryWithMetadata> Categories { get; }

        /// <summary>
        /// Gets an <see cref="WrappedPidfDocument"/> value that represents the details of a user's presence state.
        /// </summary>
        public WrappedPidfDocument PresenceData { get; }

        /// <summary>
        /// Gets the <see cref="WrappedSourceNetwork"/> value that specifies the source network of a notification.
        /// </summary>
        public WrappedSourceNetwork SourceNetwork { get; }
    }
}
