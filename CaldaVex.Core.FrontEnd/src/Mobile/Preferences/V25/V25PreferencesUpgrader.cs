using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V2;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
	/// <summary>
	/// Upgrades v2 mobile preferences into v2.5 mobile preferences.
	/// </summary>
	internal sealed class V25PreferencesUpgrader : IUpgrader<V2PreferencesPackage, V25PreferencesPackage>
	{
		/// <inheritdoc/>
		public Task<V25PreferencesPackage> UpgradeAsync(V2PreferencesPackage previous)
		{
			AssertionHelper.NotNull(previous, nameof(previous));

			// The conversions are deferred, so the V2 package's sequences are read each time the
			// result is enumerated, and a null V2 entry throws then.
			var upgraded = new V25PreferencesPackage(
                previous.ContactsPreferences.Select(ConvertChatPreference),
                previous.GroupsPreferences.Select(ConvertChatPreference),
                previous.DesktopGroups.Select(ConvertDesktopGroup));
			// The work is synchronous; the task is returned already completed.
			return Task.FromResult(upgraded);
		}

		/// <summary>
		/// Converts a V2 desktop group into a V2.5 desktop group.
		/// </summary>
		/// <param name="desktopGroup">The desktop group.</param>
		/// <returns>The converted desktop group.</returns>
		private static V25DesktopGroup ConvertDesktopGroup(V2DesktopGroup desktopGroup)
		{
            AssertionHelper.NotNull(desktopGroup, nameof(desktopGroup));

            return new V25DesktopGroup(desktopGroup.GroupId, desktopGroup.GroupName);
		}

		/// <summary>
		/// Converts a V2 chat preference into a V2.5 chat preference.
		/// </summary>
		/// <param name="chatPreference">The chat preference.</param>
		/// <returns>The converted chat preference.</returns>
		private static V25ChatPreference ConvertChatPreference(V2ChatPreference chatPreference)
		{
            AssertionHelper.NotNull(chatPreference, nameof(chatPreference));

			// The V2 preference dictionary is reduced to the favourite flag alone; any other keys
			// are dropped.
			return new V25ChatPreference(
				chatPreference.Id,
				chatPreference.Name,
                ExtractFavoritePreference(chatPreference.Preferences),
				chatPreference.LastReadTime,
				chatPreference.LastReadId);
		}

		/// <summary>
		/// Extracts the favorite preference from the preferences.
		/// </summary>
		/// <param name="preferences">The preferences.</param>
		/// <returns>Wether the chat is a favorite chat.</returns>
		private static bool ExtractFavoritePreference(System.Collections.Generic.IDictionary<string, string> preferences)
		{
			AssertionHelper.NotNull(preferences, nameof(preferences));

			var result = false;
			// The flag is true only when "is_favourite" is present and parses as true,
			// case-insensitively; a missing key or a value such as "yes" gives false.
			return preferences.ContainsKey("is_favourite") &&
				   bool.TryParse(preferences["is_favourite"], out result) &&
				   result;
		}
	}
}
