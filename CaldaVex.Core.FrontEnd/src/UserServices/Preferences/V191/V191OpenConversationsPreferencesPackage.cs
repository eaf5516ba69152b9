namespace CaldaVex.Core.FrontEnd.UserServices.Preferences.V191
{
  using System.Collections.Generic;

  /// <summary>
  /// The open conversations preferences as stored since v19.1.
  /// </summary>
  internal sealed class V191OpenConversationsPreferencesPackage
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="V191OpenConversationsPreferencesPackage"/> type.
    /// </summary>
    /// <param name="openConversationIds">The IDs of the open conversations.</param>
    public V191OpenConversationsPreferencesPackage(IEnumerable<string> openConversationIds)
    {
      this.OpenConversationIds = openConversationIds;
    }

    /// <summary>
    /// Gets the IDs of the open conversations.
    /// </summary>
    public IEnumerable<string> OpenConversationIds { get; }
  }
}
