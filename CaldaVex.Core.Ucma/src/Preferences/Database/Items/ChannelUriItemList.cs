/*
 * Specializes the URI list wrapper for channel members. Its only logic is choosing, for each item,
 * between a chat-room item and a user item, and that choice is made while the base constructor
 * loads the list.
 */
using System;
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    /// <summary>
    /// Wraps an individual filter or pin's channel list, unflattening chatroom and user members into their own uri item classes
    /// </summary>
    internal sealed class ChannelUriItemList : AbstractUriItemListPreferenceMember<AbstractChannelUriPreferenceItem>
    {
        #region Private Fields

        private const string ChatRoomTypeValue = "S.Uri";
        private const string MemberElement = "member";
        private const string TypeAttribute = "type";
        private const string UserValuePrefix = "sip:";
        private const string ValueAttribute = "value";

        #endregion Private Fields

        #region Public Constructors

        public ChannelUriItemList(XElement root) : base(root)
        {
        }

        #endregion Public Constructors

        #region Protected Methods

        /// <summary>
        /// An item becomes a chat room only when its type is exactly S.Uri and its first member has
        /// no value, or a value not starting with sip:. An S.Uri item whose value starts with sip:,
        /// and any item with another type, becomes a user item. The type attribute must be present,
        /// or reading it throws NullReferenceException.
        /// </summary>
        protected override AbstractChannelUriPreferenceItem GetUriItem(XElement itemNode)
        {
            if (string.Equals(itemNode.Attribute(TypeAttribute).Value, ChatRoomTypeValue, StringComparison.Ordinal)
                    && (itemNode.Element(MemberElement) == null
                    || itemNode.Element(MemberElement).Attribute(ValueAttribute) == null
                    || !itemNode.Element(MemberElement).Attribute(ValueAttribute).Value.StartsWith(UserValuePrefix, StringComparison.Ordinal)))
            {
                return new ChatRoomUriPreferenceItem(itemNode);
            }

            return new UserUriPreferenceItem(itemNode);
        }

        #endregion Protected Methods
    }
}
