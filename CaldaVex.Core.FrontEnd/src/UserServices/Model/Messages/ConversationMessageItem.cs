using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    ///<summary>
    /// A Conversation Message item which wraps a message and a unique identifer for it.
    /// </summary>
    internal sealed class ConversationMessageItem : IEquatable<ConversationMessageItem>
    {
        #region Properties
        
        /// <summary>
        /// The message.
        /// </summary>
        public IMessage Message { get; }

        /// <summary>
        /// The message id.
        /// </summary>
        public long MessageId { get; }

        /// <summary>
        /// The message origin.
        /// </summary>
        public MessageOrigin MessageOrigin { get; }
        #endregion
        
        #region Constructor
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The conversation message.</param>
        /// <param name="messageId">The message's ID, which must be unique within the conversation.</param>
        /// <param name="messageOrigin">The message origin.</param>
        public ConversationMessageItem(IMessage message, long messageId, MessageOrigin messageOrigin)
        {
            AssertionHelper.NotNull(message, "message");

            Message = message;
            MessageId = messageId;
            MessageOrigin = messageOrigin;
        }
        #endregion

        #region IEquatable<ConversationMessageItem> Members

        /// <see cref="Equals(object)"/>
        public override bool Equals(object obj)
        {
            // A non-matching type turns into null here, which the typed overload treats as not
            // equal.
            return Equals(obj as ConversationMessageItem);
        }

        /// <see cref="IEquatable{T}.Equals(T)"/>
        public bool Equals(ConversationMessageItem other)
        {
            if (other != null)
            {
                // Equality uses the ID and the message but ignores MessageOrigin, so two items
                // that differ only in origin compare equal.
                return other.MessageId.Equals(MessageId) && other.Message.Equals(Message);
            }

            return false;
        }
        #endregion

        #region Public methods
        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            // The hash uses the same two fields as Equals, which keeps equal items in the same
            // hash bucket; adding MessageOrigin to one but not the other would break hashed
            // collections.
            return new HashCodeBuilder().AddItems(MessageId, Message).Result;
        }

        /// <see cref="object.ToString()"/>
        public override string ToString()
        {
            return $"[Conversation Message Item: Message ID='{MessageId}', Message='{Message}', Message Origin='{MessageOrigin}']";
        }
        #endregion
    }
}
