using System;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// Chat room invitation item. The room's uri is kept in the "_key_" member, not in a separate
    /// uri member.
    /// </summary>
    internal sealed class InvitationPreferenceItem : AbstractPreferenceItem, IInvitationPreferenceItem
    {
        /// <summary>
        /// Is new member name
        /// </summary>
        private const string IsNewMember = "isNew";

        /// <summary>
        /// Last invite id member name of lync version R2 QFE1
        /// </summary>
        private const string LastInviteIdMemberR2Qfe1 = "lastInviteId";

        /// <summary>
        /// Last known name member name
        /// </summary>
        private const string LastKnownNameMember = "lastKnownName";

        /// <summary>
        /// Received date member name
        /// </summary>
        private const string ReceivedDateMember = "receivedDate";

        /// <summary>
        /// Item xml for version R2 QFE1
        /// </summary>
        private const string ServerVersionR2Qfe1Defaultxml = "<item name=\"1\" asm=\"CL\" type=\"PV.InvitationPreferencesVO\">\n  <member name=\"_key_\" type=\"S.String\" value=\"\" />\n  <member name=\"_version_\" type=\"S.Int32\" value=\"2\" />\n  <member name=\"lastKnownName\" type=\"S.String\" value=\"\" />\n  <member name=\"isNew\" type=\"S.Boolean\" value=\"False\" />\n  <member name=\"lastInviteId\" type=\"S.Int32\" value=\"0\" />\n  <member name=\"receivedDate\" type=\"S.DateTime\" value=\"2001-1-1 00:00:00.0 Utc\" />\n</item>";

        /// <summary>
        /// Creates a default instance
        /// </summary>
        public InvitationPreferenceItem()
            : base(ServerVersionR2Qfe1Defaultxml)
        {
        }

        /// <summary>
        /// Gets or sets whether the invite is new
        /// </summary>
        public bool IsNew
        {
            get { return (bool)GetMemberAttributeValue(IsNewMember); }
            set { SetMemberAttributeValue(IsNewMember, value); }
        }

        /// <summary>
        /// Gets or sets the last invite id
        /// </summary>
        public int LastInviteId
        {
            // Convert.ToInt32 accepts whatever numeric type the base returns. A stored value
            // outside the Int32 range throws OverflowException.
            get { return Convert.ToInt32(GetMemberAttributeValue(LastInviteIdMemberR2Qfe1)); }
            // The value is widened to Int64 before storing, although the member is declared as
            // S.Int32 in the default XML; the getter converts it back.
            set { SetMemberAttributeValue(LastInviteIdMemberR2Qfe1, Convert.ToInt64(value)); }
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            get { return (string)GetMemberAttributeValue(LastKnownNameMember); }
            set { SetMemberAttributeValue(LastKnownNameMember, value); }
        }

        /// <summary>
        /// Gets or sets the received date
        /// </summary>
        public DateTime ReceivedDate
        {
            // The direct cast requires the base to return a boxed DateTime for an S.DateTime
            // member; any other type throws InvalidCastException.
            get { return (DateTime)GetMemberAttributeValue(ReceivedDateMember); }
            set { SetMemberAttributeValue(ReceivedDateMember, value); }
        }

        /// <summary>
        /// Gets or sets the uri
        /// </summary>
        public string Uri
        {
            // The invitation is keyed by its uri, so two invitations with the same uri share one
            // key.
            get { return (string)GetMemberAttributeValue(KeyMember); }
            set { SetMemberAttributeValue(KeyMember, value); }
        }
    }
}
