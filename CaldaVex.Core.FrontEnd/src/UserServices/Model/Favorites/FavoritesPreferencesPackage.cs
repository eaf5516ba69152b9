using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Favorites
{
    /// <summary>
    /// Provides a preferences package for the favorites model which provides the preferences for
    /// storing the user's favorite chats.
    /// </summary>
    internal sealed class FavoritesPreferencesPackage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FavoritesPreferencesPackage"/> type.
        /// </summary>
        /// <param name="favoriteChatIds">The collection of identifiers for favorite chats.</param>
        /// <exception cref="ArgumentNullException"><paramref name="favoriteChatIds"/> is <see langword="null"/>.</exception>
        public FavoritesPreferencesPackage(IEnumerable<String> favoriteChatIds)
        {
            // An empty collection is allowed and stands for a user with no favourites; only null
            // is rejected.
            AssertionHelper.NotNull(favoriteChatIds, "favoriteChatIds");

            // The collection is kept by reference, so the caller must not change it once it has
            // been passed in.
            FavoriteChatIds = favoriteChatIds;
        }

        /// <summary>
        /// Retrieves the collection of identifiers for favorite chats.
        /// </summary>
        public IEnumerable<String> FavoriteChatIds { get; }
    }
}
