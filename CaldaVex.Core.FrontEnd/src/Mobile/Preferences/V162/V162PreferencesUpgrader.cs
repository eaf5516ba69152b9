using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V25;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V162
{
	/// <summary>
	/// Defines an implementation of a V16.2 preferences upgrader.
	/// </summary>
	internal sealed class V162PreferencesUpgrader
			: IUpgrader<V25PreferencesPackage, V162PreferencesPackage> {
		/// <summary>
		/// Initializes a new instance of the V162PreferencesUpgrader class.
		/// </summary>
		/// <param name="connector">A handle to the connector providing additional vendor services.</param>
		public V162PreferencesUpgrader(IShimmableConnector connector) {
			AssertionHelper.NotNull(connector, nameof(connector));
			this.connector = connector;
		}

		/// <summary>
		/// Completes synchronously; the task wrapper only satisfies the upgrader interface.
		/// </summary>
		public Task<V162PreferencesPackage> UpgradeAsync(V25PreferencesPackage previous) {
			AssertionHelper.NotNull(previous, nameof(previous));
			// The groups selector captures the connector and is lazy, so connector calls happen
			// each time the group sequence is enumerated, not once at upgrade time.
			return Task.FromResult(new V162PreferencesPackage(
					previous.ContactsPreferences.Select(ConvertContactPreference),
					previous.GroupsPreferences.Select(gp => ConvertGroupPreference(gp, connector)),
					previous.DesktopGroups.Select(ConvertDesktopGroup)));
		}

		// Converts a preferences desktop group - v2.5 - into one for the current version.
		private static V162DesktopGroup ConvertDesktopGroup(V25DesktopGroup desktopGroup) {
			AssertionHelper.NotNull(desktopGroup, nameof(desktopGroup));
			return new V162DesktopGroup(desktopGroup.GroupId, desktopGroup.GroupName);
		}

		// Converts the serialized preferences for a group - v2.5 - into one for the current version.
		private static V162GroupPreference ConvertGroupPreference(V25ChatPreference chatPreference,
		                                                          IShimmableConnector shimmableConnector) {
			AssertionHelper.NotNull(chatPreference, nameof(chatPreference));
			AssertionHelper.NotNull(shimmableConnector, nameof(shimmableConnector));
			// Stays null when the old last-read id is absent or not a whole number, so the
			// upgraded group keeps no last-read marker instead of failing.
			string serializedLastRead = null;

			if (!string.IsNullOrEmpty(chatPreference.LastReadId) && long.TryParse(chatPreference.LastReadId, out long rawId)) {
				// The old format kept the last-read time as Unix time; it is converted to a
				// DateTime so the connector can build a message id from the raw id plus its time.
				DateTime lastReadDateTime = TimeUtilities.GetDateTimeFromUnixTime(chatPreference.LastReadTime);
				var    messageId     = shimmableConnector.GetGroupMessageId(rawId, lastReadDateTime);
				serializedLastRead = shimmableConnector.SerializeMessageId(messageId);
			}
			return new V162GroupPreference(chatPreference.Id, chatPreference.Name,
			                               chatPreference.IsFavorite, serializedLastRead);
		}

		// Converts the serialized preferences for a chat – v2.5 – into one for the current version.
		private static V162ContactPreference ConvertContactPreference(V25ChatPreference chatPreference) {
			AssertionHelper.NotNull(chatPreference, nameof(chatPreference));
			return new V162ContactPreference(chatPreference.Id, chatPreference.Name);
		}

		private readonly IShimmableConnector connector;
	}
}
