/*
 * Holds a chat room's channel preferences as an XML item element built from a fixed default
 * template, where each setting is a typed member element with a value attribute. The parameterless
 * constructor passes the template string to AbstractChannelPreferenceItem. The Name property reads
 * and writes the value attribute of the member called "name" through the base class's
 * GetMemberAttributeValue and SetMemberAttributeValue helpers.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// The template starts with an empty _key_, name and uri, so a new instance carries only
    /// defaults until these are set. Those defaults include a 200-message display limit and a
    /// nested notification member keyed defaultGroupNotification.
    /// </summary>
    internal sealed class ChatRoomPreferenceItem : AbstractChannelPreferenceItem, IChatRoomPreferenceItem
    {
        /// <summary>
        /// Item xml for version R2 QFE1
        /// </summary>
        private const string ServerVersionR2Qfe1DefaultXml = "<item name=\"0\" asm=\"CL\" type=\"PV.GroupChannelPreferencesVO\">\n  <member name=\"_key_\" type=\"S.String\" value=\"\" />\n  <member name=\"_version_\" type=\"S.Int32\" value=\"2\" />\n  <member name=\"contextualBackchatCount\" type=\"S.Int32\" value=\"30\" />\n  <member name=\"showParticipantListPanel\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"participantListPanelWidth\" type=\"S.Int32\" value=\"112\" />\n  <member name=\"showFullUserNamesInParticipantList\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"showParticipantJoinPartMessagesInGroupChat\" type=\"S.Boolean\" value=\"False\" />\n  <member name=\"showAddinPanel\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"addinPanelHeight\" type=\"S.Int32\" value=\"50\" />\n  <member name=\"parentNodeId\" type=\"S.Int32\" value=\"0\" />\n  <member name=\"isFloating\" type=\"S.Boolean\" value=\"False\" />\n  <member name=\"lastReadMessageId\" type=\"S.Int64\" value=\"0\" />\n  <member name=\"lastReceivedMessageId\" type=\"S.Int64\" value=\"0\" />\n  <member name=\"name\" type=\"S.String\" value=\"\" />\n  <member name=\"showFullUserNamesInChatDisplay\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"inputBoxHeight\" type=\"S.Int32\" value=\"90\" />\n  <member name=\"showInputBox\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"maxDisplayableMessages\" type=\"S.Int32\" value=\"200\" />\n  <member name=\"lastReadMessageTime\" type=\"S.DateTime\" value=\"1-1-1 0:0:0.0 Utc\" />\n  <member name=\"lastReceivedMessageTime\" type=\"S.DateTime\" value=\"1-1-1 0:0:0.0 Utc\" />\n  <member name=\"showUserColors\" type=\"S.Boolean\" value=\"True\" />\n  <member name=\"uri\" type=\"S.String\" value=\"\" />\n  <member name=\"partedDate\" type=\"S.DateTime\" value=\"1-1-1 0:0:0.0 Utc\" />\n  <member name=\"windowState\" asm=\"WF\" type=\"WF.FormWindowState\" value=\"Normal\" />\n  <member name=\"windowLocationX\" type=\"S.Int32\" value=\"-600\" />\n  <member name=\"windowLocationY\" type=\"S.Int32\" value=\"-800\" />\n  <member name=\"windowSizeWidth\" type=\"S.Int32\" value=\"520\" />\n  <member name=\"windowSizeHeight\" type=\"S.Int32\" value=\"400\" />\n  <member name=\"chatNotification\" asm=\"CL\" type=\"PV.ChatNotificationPVO\">\n    <member name=\"_key_\" type=\"S.String\" value=\"defaultGroupNotification\" />\n    <member name=\"_version_\" type=\"S.Int32\" value=\"1\" />\n    <member name=\"floatOnActivate\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"alertFloatOnActivate\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"displayToast\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"alertDisplayToast\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"flashTitlebar\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"alertFlashTitlebar\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"playSound\" type=\"S.Boolean\" value=\"False\" />\n    <member name=\"alertPlaySound\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"showUnreadMessageCount\" type=\"S.Boolean\" value=\"True\" />\n    <member name=\"soundToPlay\" type=\"S.String\" value=\"ding.wav\" />\n    <member name=\"alertSoundToPlay\" type=\"S.String\" value=\"ding.wav\" />\n  </member>\n </item>";

        /// <summary>
        /// Name member name
        /// </summary>
        private const string NameMember = "name";

        /// <summary>
        /// Creates a default instance
        /// </summary>
        public ChatRoomPreferenceItem()
            : base(ServerVersionR2Qfe1DefaultXml)
        {
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            // The getter casts whatever the base returns to string. The template types this member
            // as S.String. A stored null comes back as null, and a value of any other runtime type
            // would make the cast throw InvalidCastException.
            get { return (string)GetMemberAttributeValue(NameMember); }
            // The setter writes only the name member. The uri and _key_ members keep their current
            // values, so renaming here changes nothing else in the item.
            set { SetMemberAttributeValue(NameMember, value); }
        }
    }
}
