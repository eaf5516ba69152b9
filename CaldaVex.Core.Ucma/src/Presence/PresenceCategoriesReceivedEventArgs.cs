/*
 * Carries the presence categories of one notification to LocalPresenceCategoriesReceived handlers.
 * The sequence is asserted non-null and stored by reference without being copied, so a lazily
 * evaluated sequence is enumerated again by each reader.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using System;
    using System.Collections.Generic;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

    internal sealed class PresenceCategoriesReceivedEventArgs : EventArgs
    {
        #region Constructors and Destructors

        public PresenceCategoriesReceivedEventArgs(IEnumerable<IWrappedPresenceCategoryWithMetadata> categories)
        {
            AssertionHelper.NotNull(categories, "categories");
            this.Categories = categories;
        }

        #endregion

        #region Public Properties

        public IEnumerable<IWrappedPresenceCategoryWithMetadata> Categories { get; }

        #endregion
    }
}
