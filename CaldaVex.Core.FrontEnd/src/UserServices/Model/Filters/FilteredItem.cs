namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using System;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    ///  Defines a <see cref="ConversationMessageItem" /> filtered by a <see cref="IMessageFilter" /> in a <see cref="IConversationModel" />.
    /// </summary>
    internal sealed class FilteredItem : IEquatable<FilteredItem>
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="FilteredItem" /> class so that it represents the
        ///  provided conversation message item within the conversation with the provided ID.
        /// </summary>
        public FilteredItem(string conversationId, ConversationMessageItem conversationMessageItem)
        {
            AssertionHelper.NotNull(conversationId, nameof(conversationId));
            AssertionHelper.NotNull(conversationMessageItem, nameof(conversationMessageItem));

            ConversationId = conversationId;
            ConversationMessageItem = conversationMessageItem;
        }

        /// <summary>
        ///  Gets the ID of the conversation containing the filtered message item.
        /// </summary>
        public string ConversationId { get; }

        /// <summary>
        ///  Gets the filtered conversation message item.
        /// </summary>
        public ConversationMessageItem ConversationMessageItem { get; }

        /// <see cref="object.Equals(object)" />
        public override bool Equals(object obj)
        {
            return Equals(obj as FilteredItem);
        }

        /// <see cref="IEquatable{T}.Equals(T)" />
        public bool Equals(FilteredItem other)
        {
            // Conversation IDs compare ignoring case, so "Abc" and "abc" with the same item are
            // equal items.
            return other != null
                && other.ConversationId.Equals(ConversationId, StringComparison.OrdinalIgnoreCase)
                && other.ConversationMessageItem.Equals(ConversationMessageItem);
        }

        /// <see cref="object.GetHashCode()" />
        public override int GetHashCode()
        {
            // The hash is built from the conversation ID ignoring case, as equality does, so keep
            // these rules in step when changing either one.
            return new HashCodeBuilder()
                .AddItems(StringComparer.OrdinalIgnoreCase.GetHashCode(ConversationId), ConversationMessageItem)
                .Result;
        }

        /// <see cref="object.ToString()" />
        public override string ToString()
        {
            return $"[Filtered Item: Conversation ID='{ConversationId}', Conversation Message Item='{ConversationMessageItem}']";
        }
    }
}
