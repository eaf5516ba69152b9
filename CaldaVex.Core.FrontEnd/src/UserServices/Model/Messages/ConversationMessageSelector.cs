namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The selector of conversation messages models, whose items are the conversation messages
    /// themselves.
    /// </summary>
    internal sealed class ConversationMessageSelector : IMessageSelector<ConversationMessageItem>
    {
        /// <inheritdoc />
        public ConversationMessageItem GetMessage(ConversationMessageItem item)
        {
            AssertionHelper.NotNull(item, nameof(item));

            return item;
        }
    }
}
