namespace CaldaVex.Core.FrontEnd.UserServices.Model.Favorites
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// An in-memory representation of the local user's chat favorites.
    internal interface IFavoritesModel : IDisposable
    {
        /// <summary>
        /// Occurs when a chat has been favorited or unfavourited.
        event EventHandler<FavoritesUpdatedEventArgs> ChatFavoritesUpdated;

        /// <summary>
        /// Initializes the model asynchronously, retrieving the current favorites from the
        /// persistent store and updating the model with them.
        Task InitializeAsync();

        /// <summary>
        /// Saves any pending unsaved favorites to the remote data store.
        Task SavePendingUpdatesAsync();

        /// <summary>
        /// Tests if a chat is favorited.
        /// <param name="chatId">Connector identified of the chat.</param>
        /// <returns>True if the chat is favorited, otherwise false.</returns>
        bool IsFavorite(string chatId);

        /// <summary>
        /// Marks a chat as a favorite.
        /// <param name="chatId">id of the chat to mark as a favourite.</param>
        void AddFavorite(string chatId);

        /// <summary>
        /// Unmarks a chat as a favorite.
        /// </summary>
        /// <param name="chatId">id of the chat to remove from the favourites.</param>
        void RemoveFavorite(string chatId);
    }
}
