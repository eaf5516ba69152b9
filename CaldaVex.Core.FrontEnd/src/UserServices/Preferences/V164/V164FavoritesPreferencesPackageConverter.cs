namespace CaldaVex.Core.FrontEnd.UserServices.Preferences.V164
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;

    /// <summary>
    /// Converts between the favourites preferences package of the model and its v16.4 stored form;
    /// both carry the same list of favourite chat IDs.
    /// </summary>
    internal sealed class V164FavoritesPreferencesPackageConverter : IPreferencesPackageConverter<FavoritesPreferencesPackage, V164FavoritesPreferencesPackage>
    {
        /// <inheritdoc />
        public FavoritesPreferencesPackage GetPreferencesPackage(V164FavoritesPreferencesPackage writeablePreferences)
        {
            AssertionHelper.NotNull(writeablePreferences, nameof(writeablePreferences));

            return new FavoritesPreferencesPackage(writeablePreferences.FavoriteChatIds);
        }

        /// <inheritdoc />
        public V164FavoritesPreferencesPackage GetWriteablePreferences(FavoritesPreferencesPackage preferencesPackage)
        {
            AssertionHelper.NotNull(preferencesPackage, nameof(preferencesPackage));

            return new V164FavoritesPreferencesPackage(preferencesPackage.FavoriteChatIds);
        }
    }
}
