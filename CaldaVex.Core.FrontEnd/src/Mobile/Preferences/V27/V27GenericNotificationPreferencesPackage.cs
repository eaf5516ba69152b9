using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V27
{
	/// <summary>
	/// Provides a mobile preferences package for notification preferences.
	/// </summary>
	/// <remarks>
	/// This class appears as the object value in remote preferences and as such must not change as it will become
	/// impossible for any already-released clients to read them. The properties and constructor of the package
	/// types and the enum values in this namespace must never change. Also note that the types in this namespace
	/// must remain in this namespace and not moved - moving them will also break existing clients.
	///
	/// As of 27.0, the remote preference key for the generic (non-companion) representation of notification
	/// preferences is 'mlm.notifications.v27.generic', the key its reader and writer use.
	/// </remarks>
	public sealed class V27GenericNotificationPreferencesPackage
	{
		/// <summary>
		/// Initializes a new <see cref="V27GenericNotificationPreferencesPackage" /> with the specified parameters.
		/// </summary>
		/// <param name="globalNotificationMode">The global notification mode.</param>
		/// <param name="chatPreferences">The chat notification preferences.</param>
		public V27GenericNotificationPreferencesPackage(V27GenericGlobalNotificationMode globalNotificationMode, IEnumerable<V27GenericChatSpecificNotificationPreference> chatPreferences)
		{
			// The sequence is kept as passed and may be null; the package is part of the stored
			// remote format, so members must not be renamed or reordered in meaning.
			this.ChatPreferences = chatPreferences;
			this.GlobalNotificationMode = globalNotificationMode;
		}

		/// <summary>
		/// Gets the global notification mode the user has set.
		/// </summary>
		public V27GenericGlobalNotificationMode GlobalNotificationMode { get; }

		/// <summary>
		/// Gets the per-chat notification preferences.
		/// </summary>
		public IEnumerable<V27GenericChatSpecificNotificationPreference> ChatPreferences { get; }
	}
}
