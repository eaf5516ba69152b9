namespace CaldaVex.Core.FrontEnd.UserServices.Preferences.V164
{
  using System.Collections.Generic;

  /// <summary>
  /// The favourites preferences as stored since v16.4.
  /// </summary>
  internal sealed class V164FavoritesPreferencesPackage
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="V164FavoritesPreferencesPackage"/> type.
    /// </summary>
    /// <param name="favoriteChatIds">The IDs of the favourite chats.</param>
    public V164FavoritesPreferencesPackage(IEnumerable<string> favoriteChatIds)
    {
      this.FavoriteChatIds = favoriteChatIds;
    }

    /// <summary>
    /// Gets the IDs of the favourite chats.
    /// </summary>
    public IEnumerable<string> FavoriteChatIds { get; }
  }
}
