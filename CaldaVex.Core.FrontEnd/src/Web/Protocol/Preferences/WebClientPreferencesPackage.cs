/*
 * Mutable bag of display, ordering, read-marking and sound preferences for a web client, behind
 * the shared client preferences package contract. Every property has a public setter and there is
 * no validation, so callers fill it field by field and any combination is accepted. ToString
 * renders all seventeen values for logging.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    using UserServices.Protocol.Model.Preferences;

    public sealed class WebClientPreferencesPackage : IClientPreferencesPackage
    {
        /// <summary>
        /// Until set, each enum property holds its zero value and each boolean is false, so an
        /// unfilled package still formats without error.
        /// </summary>
        public AlertMessageDisplayMode AlertMessageDisplayMode { get; set; }

		public ContactsOrderingMode ContactsOrderingMode { get; set; }

		public ConversationsOrderingMode ConversationsOrderingMode { get; set; }

		public bool DisableTitlebarNotifications { get; set; }

		public bool EnableUnreadMessageReminder { get; set; }

		public bool HideDayBreakHeaders { get; set; }

		public bool HideDockProfilePictures { get; set; }

		public bool HideEmojisFromEmoticons { get; set; }

		public bool HideMessageSeparators { get; set; }
		
		public bool HideOfflineContacts { get; set; }

		public bool HideUserColors { get; set; }

		public MarkingAsReadMode MarkingAsReadMode { get; set; }

        public MessageLayoutType MessageLayoutType { get; set; }

        /// <summary>
        /// The property is typed as MessageDisplayMode but named, and logged, as
        /// MessageWhitespaceMode.
        /// </summary>
        public MessageDisplayMode MessageWhitespaceMode { get; set; }

		public bool PlaySoundNotificationsWhenFocused { get; set; }

		public bool PlaySoundNotificationsWhenSendingMessage { get; set; }

        public UnreadConversationsGroupingMode UnreadConversationsGroupingMode { get; set; }


        public override string ToString()
        {
            // Placeholders {0} to {16} map in order to the seventeen arguments below. A new
            // property needs both a label and an argument at the matching index. A placeholder
            // index past the argument count makes string.Format throw FormatException, and an
            // argument without a placeholder is silently left out.
            return string.Format("[Web Client Preferences Package: AlertMessageDisplayMode='{0}', " +
				"ContactsOrderingMode='{1}', " + 
				"ConversationsOrderingMode='{2}', DisableTitlebarNotifications='{3}', " + 
				"EnableUnreadMessageReminder='{4}', HideDayBreakHeaders='{5}', " + 
				"HideDockProfilePictures='{6}', HideEmojisFromEmoticons='{7}', HideMessageSeparators='{8}', " +
				"HideOfflineContacts='{9}', HideUserColors='{10}', MarkingAsReadMode='{11}', " + 
				"MessageLayoutType='{12}', MessageWhitespaceMode='{13}', " + 
				"PlaySoundNotificationsWhenFocused='{14}', " + 
				"PlaySoundNotificationsWhenSendingMessage='{15}', " + 
				"UnreadConversationsGroupingMode='{16}']",
                AlertMessageDisplayMode, ContactsOrderingMode, ConversationsOrderingMode, DisableTitlebarNotifications, 
				EnableUnreadMessageReminder, HideDayBreakHeaders, HideDockProfilePictures, 
				HideEmojisFromEmoticons, HideMessageSeparators, HideOfflineContacts, 
				HideUserColors, MarkingAsReadMode, MessageLayoutType, MessageWhitespaceMode, 
				PlaySoundNotificationsWhenFocused, PlaySoundNotificationsWhenSendingMessage,
				UnreadConversationsGroupingMode);
        }
    }
}
