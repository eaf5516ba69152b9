/*
 * Models a text filter preference as a live XML item element. The constructor fills a default
 * template with the item type, and each scalar property reads or writes the value attribute of a
 * named member child through the base helpers. The channel and user lists are wrapped separately
 * and must be flushed with UpdateXml before the element is handed out. GetXml does that flush and
 * also makes sure the filter carries a Uri that the parent filters label accepts. The two behavior
 * enums get their own type strings, both when member text is parsed and when a type attribute has
 * to be chosen for a new value.
 */
using CaldaVex.Core.Ucma.Preferences.Database.Labels;
using CaldaVex.Core.Ucma.Preferences.Database.Values;
using System;
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal abstract class AbstractFilterPreferenceItem : AbstractChannelPreferenceItem
    {
        #region Protected Constructors

        /// <summary>
        /// The template's only format placeholder is the item element's type attribute, so itemType
        /// becomes that attribute and each member starts with the template's defaults, for example
        /// enabled True and channelBehavior AnyChannel. The list wrappers are built here because
        /// the template holds empty specifiedChannels and specifiedUsers members with count 0.
        /// </summary>
        protected AbstractFilterPreferenceItem(string itemType) : base(string.Format(DetfaultXmlTemplate, itemType))
        {
            SpecifiedChannels = new ChannelUriItemList(GetMemberNode(SpecifiedChannelsMember));
            SpecifiedUsers = new UserUriItemList(GetMemberNode(SpecifiedUsersMember));
        }

        #endregion Protected Constructors

        #region Public Properties

        /// <summary>
        /// Parsed through the ChannelBehaviorsType case below, so a stored value such as AnyChannel
        /// comes back as the enum. The setter writes the enum's name through ToString, and the
        /// member's existing type attribute is kept.
        /// </summary>
        public FilterChannelBehavior ChannelBehavior
        {
            get { return (FilterChannelBehavior)GetMemberAttributeValue(ChannelBehaviorMember); }
            set { SetMemberAttributeValue(ChannelBehaviorMember, value); }
        }

        /// <summary>
        /// Casting to bool unboxes the result, so the member must exist with a non-empty value. A
        /// missing member or an empty value gives null, and the cast then throws
        /// NullReferenceException.
        /// </summary>
        public bool Enabled
        {
            get { return (bool)GetMemberAttributeValue(EnabledMember); }
            set { SetMemberAttributeValue(EnabledMember, value); }
        }

        public bool MatchCase
        {
            get { return (bool)GetMemberAttributeValue(MatchCaseMember); }
            set { SetMemberAttributeValue(MatchCaseMember, value); }
        }

        public bool MatchText
        {
            get { return (bool)GetMemberAttributeValue(MatchTextMember); }
            set { SetMemberAttributeValue(MatchTextMember, value); }
        }

        public bool MatchWholeWords
        {
            get { return (bool)GetMemberAttributeValue(MatchWholeWordsMember); }
            set { SetMemberAttributeValue(MatchWholeWordsMember, value); }
        }

        /// <summary>
        /// Returns null rather than an empty string while the value attribute is empty, as it is in
        /// the template.
        /// </summary>
        public string Name
        {
            get { return (string)GetMemberAttributeValue(NameMember); }
            set { SetMemberAttributeValue(NameMember, value); }
        }

        public ChannelUriItemList SpecifiedChannels { get; private set; }

        public UserUriItemList SpecifiedUsers { get; private set; }

        /// <summary>
        /// The template's textToMatch member has neither a value nor a type, so this returns null
        /// until it is first set. That first set also writes type S.String, because a string falls
        /// through both type lookups to the base default.
        /// </summary>
        public string TextToMatch
        {
            get { return (string)GetMemberAttributeValue(TextToMatchMember); }
            set { SetMemberAttributeValue(TextToMatchMember, value); }
        }

        public bool UseRegex
        {
            get { return (bool)GetMemberAttributeValue(UseRegExMember); }
            set { SetMemberAttributeValue(UseRegExMember, value); }
        }

        /// <summary>
        /// The setter stores the enum's name as a string. Since the template already gives this
        /// member a type attribute, that type stays CH.TextFilter+UserBehaviors, and the getter
        /// still parses the value back to the enum.
        /// </summary>
        public FilterUserBehavior UserBehavior
        {
            get { return (FilterUserBehavior)GetMemberAttributeValue(UserBehaviorMember); }
            set { SetMemberAttributeValue(UserBehaviorMember, value.ToString()); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Swaps in an existing element and then rebuilds both list wrappers, because the ones made
        /// in the constructor still point at the template's member nodes. Without this step, list
        /// edits would land in the discarded template. The new element needs specifiedChannels and
        /// specifiedUsers members for the wrappers to load.
        /// </summary>
        public override AbstractPreferenceItem Init(XElement root)
        {
            base.Init(root);

            SpecifiedChannels = new ChannelUriItemList(GetMemberNode(SpecifiedChannelsMember));
            SpecifiedUsers = new UserUriItemList(GetMemberNode(SpecifiedUsersMember));

            return this;
        }

        /// <summary>
        /// Flushes the in-memory URI lists into their member nodes first, so the returned element
        /// reflects additions and removals made through SpecifiedChannels and SpecifiedUsers.
        /// </summary>
        public override XElement GetXml(int index, IPreferencesLabel parentLabel)
        {
            SpecifiedChannels.UpdateXml();
            SpecifiedUsers.UpdateXml();

            // The Uri is checked against the filters label. An empty Uri, or one the label
            // rejects, is replaced by a newly generated filter URI before the base numbers the
            // element.
            var filtersLabel = parentLabel as AbstractFiltersPreferencesLabel;
            var uri = Uri;
            if (string.IsNullOrEmpty(uri) || !filtersLabel.IsValidFilterUri(uri))
            {
                Uri = filtersLabel.GenerateNewFilterUri();
            }

            return base.GetXml(index, parentLabel);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Type strings are compared exactly, so only the two behavior type names are parsed as
        /// enums. Enum.Parse throws ArgumentException when the text names no enum member. Any other
        /// type, including S.String, goes to the base conversion.
        /// </summary>
        protected override object ConvertAttributeValueFromString(string value, string type)
        {
            switch (type)
            {
                case ChannelBehaviorsType:
                    return Enum.Parse(typeof(FilterChannelBehavior), value);

                case UserBehaviorsType:
                    return Enum.Parse(typeof(FilterUserBehavior), value);

                default:
                    return base.ConvertAttributeValueFromString(value, type);
            }
        }

        /// <summary>
        /// Used only when a member has no type attribute yet. Enum values map back to the same type
        /// strings the parser recognizes, so a value set here reads back as the same enum.
        /// </summary>
        protected override string GetTypeAttributeValueFromObject(object value)
        {
            if (value is FilterChannelBehavior)
            {
                return ChannelBehaviorsType;
            }

            if (value is FilterUserBehavior)
            {
                return UserBehaviorsType;
            }

            return base.GetTypeAttributeValueFromObject(value);
        }

        #endregion Protected Methods

        #region Private Fields

        /// <summary>
        /// Must equal the type attribute written in the template for channelBehavior, because
        /// parsing matches on this exact text.
        /// </summary>
        private const string ChannelBehaviorsType = "CH.TextFilter+ChannelBehaviors";
        private const string ChannelBehaviorMember = "channelBehavior";
        /// <summary>
        /// Only {0} is substituted, so the template must contain no other braces or string.Format
        /// throws. The nested chatNotification members sit one level deeper, out of reach of the
        /// direct-child member lookups used by the properties.
        /// </summary>
        private const string DetfaultXmlTemplate = @"<item name=""0"" asm=""CL"" type=""{0}"">
  <member name=""_key_"" type=""S.String"" value="""" /><member name=""_version_"" type=""S.Int32"" value=""2"" />
  <member name=""matchText"" type=""S.Boolean"" value=""False"" />
  <member name=""textToMatch"" />
  <member name=""matchWholeWords"" type=""S.Boolean"" value=""False"" />
  <member name=""useRegEx"" type=""S.Boolean"" value=""False"" />
  <member name=""matchCase"" type=""S.Boolean"" value=""False"" />
  <member name=""enabled"" type=""S.Boolean"" value=""True"" />
  <member name=""parentNodeId"" type=""S.Int32"" value=""0"" />
  <member name=""isFloating"" type=""S.Boolean"" value=""False"" />
  <member name=""lastReadMessageId"" type=""S.Int64"" value=""0"" />
  <member name=""lastReceivedMessageId"" type=""S.Int64"" value=""0"" />
  <member name=""name"" type=""S.String"" value="""" />
  <member name=""showFullUserNamesInChatDisplay"" type=""S.Boolean"" value=""True"" />
  <member name=""inputBoxHeight"" type=""S.Int32"" value=""90"" />
  <member name=""showInputBox"" type=""S.Boolean"" value=""True"" />
  <member name=""maxDisplayableMessages"" type=""S.Int32"" value=""200"" />
  <member name=""lastReadMessageTime"" type=""S.DateTime"" value=""1001-1-1 0:0:0.0 Utc"" />
  <member name=""lastReceivedMessageTime"" type=""S.DateTime"" value=""1001-1-1 0:0:0.0 Utc"" />
  <member name=""showUserColors"" type=""S.Boolean"" value=""True"" />
  <member name=""uri"" type=""S.String"" value="""" />
  <member name=""partedDate"" type=""S.DateTime"" value=""1-1-1 0:0:0.0 Utc"" />
  <member name=""windowState"" asm=""WF"" type=""WF.FormWindowState"" value=""Normal"" />
  <member name=""windowLocationX"" type=""S.Int32"" value=""-600"" />
  <member name=""windowLocationY"" type=""S.Int32"" value=""-800"" />
  <member name=""windowSizeWidth"" type=""S.Int32"" value=""520"" />
  <member name=""windowSizeHeight"" type=""S.Int32"" value=""400"" />
  <member name=""chatNotification"" asm=""CL"" type=""PV.ChatNotificationPVO"">
    <member name=""_key_"" type=""S.String"" value=""defaultFilterNotification"" />
    <member name=""_version_"" type=""S.Int32"" value=""1"" />
    <member name=""floatOnActivate"" type=""S.Boolean"" value=""False"" />
    <member name=""alertFloatOnActivate"" type=""S.Boolean"" value=""False"" />
    <member name=""displayToast"" type=""S.Boolean"" value=""False"" />
    <member name=""alertDisplayToast"" type=""S.Boolean"" value=""True"" />
    <member name=""flashTitlebar"" type=""S.Boolean"" value=""False"" />
    <member name=""alertFlashTitlebar"" type=""S.Boolean"" value=""False"" />
    <member name=""playSound"" type=""S.Boolean"" value=""False"" />
    <member name=""alertPlaySound"" type=""S.Boolean"" value=""True"" />
    <member name=""showUnreadMessageCount"" type=""S.Boolean"" value=""True"" />
    <member name=""soundToPlay"" type=""S.String"" value=""ding.wav"" />
    <member name=""alertSoundToPlay"" type=""S.String"" value=""ding.wav"" />
  </member>
  <member name=""channelBehavior"" asm=""CL"" type=""CH.TextFilter+ChannelBehaviors"" value=""AnyChannel"" />
  <member name=""specifiedChannels"" asm=""S"" type=""S.Uri"" count=""0"">
  </member>
  <member name=""userBehavior"" asm=""CL"" type=""CH.TextFilter+UserBehaviors"" value=""AnyUserExceptMe"" />
  <member name=""specifiedUsers"" asm=""S"" type=""S.Uri"" count=""0"">
  </member>
</item>";
        private const string EnabledMember = "enabled";
        private const string MatchCaseMember = "matchCase";
        private const string MatchTextMember = "matchText";
        private const string MatchWholeWordsMember = "matchWholeWords";
        private const string NameMember = "name";
        private const string SpecifiedChannelsMember = "specifiedChannels";
        private const string SpecifiedUsersMember = "specifiedUsers";
        private const string TextToMatchMember = "textToMatch";
        private const string UserBehaviorsType = "CH.TextFilter+UserBehaviors";
        private const string UserBehaviorMember = "userBehavior";
        private const string UseRegExMember = "useRegEx";

        #endregion Private Fields
    }
}
