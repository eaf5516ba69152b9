using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Favorites
{
    /// <summary>
    /// Provides information when the favorites model has been updated as a result of favorites being
    /// added or removed.
    /// </summary>
    internal sealed class FavoritesUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FavoritesUpdatedEventArgs"/> type.
        /// </summary>
        /// <param name="favoriteChats">The collection of chats that have been favorited by the user.</param>
        /// <exception cref="ArgumentNullException"><paramref name="favoriteChats"/> is <see langword="null"/>.</exception>
        public FavoritesUpdatedEventArgs(IEnumerable<String> favoriteChats)
        {
            // An empty collection is valid and means every favourite has been removed.
            AssertionHelper.NotNull(favoriteChats, "favoriteChats");

            // Held by reference; FavoritesModel passes a fresh list snapshot so later changes to
            // the model do not show through.
            FavoriteChats = favoriteChats;
        }

        /// <summary>
        /// Retrieves the collection of favorite chats in the favorites collection.
        /// </summary>
        public IEnumerable<String> FavoriteChats { get; }
    }
}
