using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Favorites
{
    /// <summary>
    /// Provides a concrete implementation of <see cref="IFavoritesModel"/> which provides
    /// access and control over the user's favorite chat collection.
    /// </summary>
    internal sealed class FavoritesModel : IFavoritesModel
    {
        /// <summary>
        /// Stores the collection of chat identifiers which are considered favorites.
        /// </summary>
        private readonly ISet<String> favoriteChatIds;

        /// <summary>
        /// Stores the loader for preference packages to use to load user preferences for favorites.
        /// </summary>
        private readonly IPreferencesPackageLoader<FavoritesPreferencesPackage> preferencesPackageLoader;

        /// <summary>
        /// Stores the saver for preference packages to use to save updated user preferences for favorites.
        /// </summary>
        private readonly IPreferencesSaver<FavoritesPreferencesPackage> preferencesPackageSaver;

        /// <summary>
        /// Initializes a new instance of the <see cref="FavoritesModel"/> type with specified values for its dependencies.
        /// </summary>
        /// <param name="preferencesPackageLoader">The loader to use to load preferences.</param>
        /// <param name="preferencesPackageSaver">The saver to use to save preferences.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="preferencesPackageLoader"/> is <see langword="null"/>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="preferencesPackageSaver"/> is <see langword="null"/>.</para>
        /// </exception>
        public FavoritesModel(IPreferencesPackageLoader<FavoritesPreferencesPackage> preferencesPackageLoader,
            IPreferencesSaver<FavoritesPreferencesPackage> preferencesPackageSaver)
        {
            AssertionHelper.NotNull(preferencesPackageLoader, "preferencesPackageLoader");
            AssertionHelper.NotNull(preferencesPackageSaver, "preferencesPackageSaver");

            this.preferencesPackageSaver = preferencesPackageSaver;
            this.preferencesPackageLoader = preferencesPackageLoader;
            // Ignore-case comparison means chat IDs differing only by case count as one favourite.
            favoriteChatIds = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Event signalled when the favorite chat IDs in the collection have been updated.
        /// </summary>
        public event EventHandler<FavoritesUpdatedEventArgs> ChatFavoritesUpdated;

        /// <summary>
        /// Initializes the favorites model by loading the preferences and populating the favorites collection.
        /// </summary>
        /// <returns>A <see cref="Task"/> which will initialize the model.</returns>
        public async Task InitializeAsync()
        {
            FavoritesPreferencesPackage preferencesPackage = await preferencesPackageLoader.LoadPackageAsync();

            // A null package means nothing was stored, and the set is then left as it was rather
            // than cleared.
            if (preferencesPackage == null)
            {
                Logger.Verbose("Skipping initializing favorites as no favorites preferences package was loaded.");
                return;
            }

            var favoriteChatResults = preferencesPackage.FavoriteChatIds;

            // Count() walks the sequence once and the foreach below walks it again, so the loaded
            // sequence has to give the same items both times.
            Logger.Verbose("Initializing favorites with '{0}' favorite chat ID(s) from the loaded package.",
                favoriteChatResults.Count());

            foreach (var favoriteChatId in favoriteChatResults)
            {
                // Uses Add rather than the public AddFavorite, so loading neither schedules a save
                // nor raises the updated event; duplicates are silently merged.
                favoriteChatIds.Add(favoriteChatId);
            }
        }

        /// <summary>
        /// Queries the model to determine whether a chat is in the collection of favorites.
        /// </summary>
        /// <param name="chatId">The ID of the chat to check.</param>
        /// <returns><see langword="true"/> if the chat is a favorite, otherwise <see langword="false"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
        public bool IsFavorite(String chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            return favoriteChatIds.Contains(chatId);
        }

        /// <summary>
        /// Adds a favorite to the model.
        /// </summary>
        /// <param name="chatId">The ID of the chat to add as a favorite.</param>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
        public void AddFavorite(String chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            // Adding an existing favourite does nothing, which avoids an unneeded save and event.
            if (favoriteChatIds.Contains(chatId))
            {
                Logger.Verbose("Ignoring request to add favorite with ID '{0}' as it is already a favorite.", chatId);
                return;
            }

            Logger.Verbose("Adding favorite with ID '{0}' and raising favorites updated event.", chatId);

            favoriteChatIds.Add(chatId);
            HandleFavoritesUpdated();
        }

        /// <summary>
        /// Removes a favorite from the collection.
        /// </summary>
        /// <param name="chatId">The ID of the favorite to remove.</param>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
        public void RemoveFavorite(String chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            // Removing something that is not a favourite does nothing, so callers need no check of
            // their own first.
            if (!favoriteChatIds.Contains(chatId))
            {
                Logger.Verbose("Ignoring request to remove favorite with ID '{0}' as it is not a favorite.", chatId);
                return;
            }

            Logger.Verbose("Removing favorite with ID '{0}' and raising favorites updated event.", chatId);

            favoriteChatIds.Remove(chatId);
            HandleFavoritesUpdated();
        }

        /// <summary>
        /// Provides the ability to save pending updates within the favorites model.
        /// </summary>
        /// <returns>A <see cref="Task"/> to which any pending updates are persisted.</returns>
        public Task SavePendingUpdatesAsync()
        {
            // Only flushes saves already scheduled; changes that never reached
            // HandleFavoritesUpdated are not written.
            return preferencesPackageSaver.FlushAsync();
        }

        /// <summary>
        /// Disposes any resources associated with this instance.
        /// </summary>
        public void Dispose()
        {
            preferencesPackageSaver.Dispose();
        }

        /// <summary>
        /// Schedules a save of the current favorites and raises the updated event.
        /// </summary>
        private void HandleFavoritesUpdated()
        {
            // One snapshot serves both the saved package and the event, so both reflect the same
            // state even if the set changes later.
            var favoriteChatIdsList = favoriteChatIds.ToList();
            preferencesPackageSaver.SchedulePreferencesSave(new FavoritesPreferencesPackage(favoriteChatIdsList));

            EventUtilities.SafeRaise(this, ChatFavoritesUpdated, new FavoritesUpdatedEventArgs(favoriteChatIdsList));
        }
    }
}
