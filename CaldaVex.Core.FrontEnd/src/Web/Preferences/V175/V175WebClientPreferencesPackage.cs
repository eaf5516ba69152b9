/*
 * Holds one user's web client preferences in the V175 shape as an immutable value. The constructor
 * sets all five settings once, and each is read through a get-only property, so changing a
 * preference means building a new package. The V175 upgrader builds these from V173 packages.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V175
{
    public sealed class V175WebClientPreferencesPackage
    {
        #region Construction

        /// <summary>
        /// Every argument is stored as given, without checks, so an enum value outside the defined
        /// members passes straight through.
        /// </summary>
        public V175WebClientPreferencesPackage(V175MessageLayoutType messageLayoutType, V175MarkingAsReadModeType markingAsReadModeType, V175ConversationsOrderingMode conversationsOrderingMode, bool titlebarNotificationsEnabled, bool hideOfflineContacts)
        {
            this.MessageLayoutType = messageLayoutType;
            this.MarkingAsReadModeType = markingAsReadModeType;
            this.ConversationsOrderingMode = conversationsOrderingMode;
            this.TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            this.HideOfflineContacts = hideOfflineContacts;
        }

        #endregion


        #region Properties

        public V175MessageLayoutType MessageLayoutType
        { get; }

        public V175MarkingAsReadModeType MarkingAsReadModeType
        { get; }

        public V175ConversationsOrderingMode ConversationsOrderingMode
        { get; }

        public bool TitlebarNotificationsEnabled
        { get; }

        public bool HideOfflineContacts
        { get; }

        #endregion
    }
}
