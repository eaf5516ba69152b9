/*
 * Holds an IM contact's channel preferences as an XML item built from a fixed default template of
 * typed member elements, and passes that template to AbstractChannelPreferenceItem. Its Name
 * property does not touch the "name" member; it reads and writes "displayName" instead. The "name"
 * member is filled only as a side effect of setting Uri, which stores the base URI and then writes
 * a copy with its first four characters removed. Display name and the URI-derived name are
 * therefore two separate values that callers keep in step by setting both properties.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// The template's notification block turns on floating on activate for both normal and alert
    /// cases and title bar flashing for alerts, and it leaves displayName, name and uri empty.
    /// </summary>
    internal sealed class ImContactPreferenceItem : AbstractChannelPreferenceItem, IImContactPreferenceItem
    {
        /// <summary>
        /// Display name member name
        /// </summary>
        private const string DisplayNameMember = "displayName";

        /// <summary>
        /// Item xml for version R2 QFE1
        /// </summary>
        private const string ServerVersionR2Qfe1Defaultxml = "<item name=\"0\" asm=\"CL\" type=\"PV.IMChannelPreferencesVO\">\n  <member name=\"_key_\" type=\"S.String\" value=\"sip:first.last@company.example\" />\n  <member name=\"_version_\" type=\"S.Int32\" value=\"2\" />\n  <member name=\"displayName\" type=\"S.String\" value=\"\" />\n  <member name=\"showPresenceChanges\" type=\"S.Boolean\" value=\"False\" />\n  <member name=\"showAllPresenceChanges\" type=\"S.Boolean\" value=\"False\" />\n  <member name=\"parentNodeId\" type=\"S.Int32\" value=\"0\" />\n  <member name=\"isFloating\" type=\"S.Boolean\" value=\"False\" />\n  <member name=\"lastReadMessageId\" type=\"S.Int64\" value=\"0\" />\n  <member name=\"lastReceivedMessageId\" type=\"S.Int64\" value=\"0\" />\n  <member name=\"name\" type=\"S.String\" value=\"\" />\n  <member name=\"showFullUserNamesInChatDisplay\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"inputBoxHeight\" type=\"S.Int32\" value=\"90\" />\n  <member name=\"showInputBox\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"maxDisplayableMessages\" type=\"S.Int32\" value=\"200\" />\n  <member name=\"lastReadMessageTime\" type=\"S.DateTime\" value=\"1001-1-1 0:0:0.0 Utc\" />\n  <member name=\"lastReceivedMessageTime\" type=\"S.DateTime\" value=\"1001-1-1 0:0:0.0 Utc\" />\n  <member name=\"showUserColors\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"uri\" type=\"S.String\" value=\"\" />\n  <member name=\"partedDate\" type=\"S.DateTime\" value=\"1-1-1 0:0:0.0 Utc\" />\n  <member name=\"windowState\" asm=\"WF\" type=\"WF.FormWindowState\" value=\"Normal\" />\n  <member name=\"windowLocationX\" type=\"S.Int32\" value=\"-600\" />\n  <member name=\"windowLocationY\" type=\"S.Int32\" value=\"-800\" />\n  <member name=\"windowSizeWidth\" type=\"S.Int32\" value=\"520\" />\n  <member name=\"windowSizeHeight\" type=\"S.Int32\" value=\"400\" />\n  <member name=\"chatNotification\" asm=\"CL\" type=\"PV.ChatNotificationPVO\">\n    <member name=\"_key_\" type=\"S.String\" value=\"defaultIMNotification\" />\n    <member name=\"_version_\" type=\"S.Int32\" value=\"1\" />\n    <member name=\"floatOnActivate\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"alertFloatOnActivate\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"displayToast\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"alertDisplayToast\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"flashTitlebar\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"alertFlashTitlebar\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"playSound\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"alertPlaySound\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"showUnreadMessageCount\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"soundToPlay\" type=\"S.String\" value=\"ding.wav\" />\n    <member name=\"alertSoundToPlay\" type=\"S.String\" value=\"ding.wav\" />\n  </member>\n</item>";

        /// <summary>
        /// Name member name
        /// </summary>
        private const string NameMember = "name";

        /// <summary>
        /// Creates a default instance
        /// </summary>
        public ImContactPreferenceItem()
            : base(ServerVersionR2Qfe1Defaultxml)
        {
        }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        public string Name
        {
            // The getter reads displayName, which the template types as S.String. A value of any
            // other runtime type would make the cast throw InvalidCastException.
            get { return (string)GetMemberAttributeValue(DisplayNameMember); }
            // Writing Name leaves the "name" member unchanged; only the Uri setter updates that
            // member.
            set { SetMemberAttributeValue(DisplayNameMember, value); }
        }

        /// <summary>
        /// Gets or sets the uri
        /// </summary>
        public override string Uri
        {
            // Reading simply delegates to the base; only the setter adds behaviour.
            get { return base.Uri; }
            set
            {
                // The base setter runs first, so the channel URI is already stored before the
                // derived name is written.
                base.Uri = value;
                // Substring(4) removes the first four characters whatever they are, so
                // "sip:user@host" stores "user@host" and "sip:" alone stores an empty string. A
                // shorter value throws ArgumentOutOfRangeException, and null throws
                // NullReferenceException, after the base setter has already run.
                SetMemberAttributeValue(NameMember, value.Substring(4));
            }
        }
    }
}
