namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;

    /// <summary>
    /// The selector of filter messages models, whose items wrap the conversation message that
    /// matched the filter.
    /// </summary>
    internal sealed class FilterMessageSelector : IMessageSelector<FilteredItem>
    {
        /// <inheritdoc />
        public ConversationMessageItem GetMessage(FilteredItem item)
        {
            AssertionHelper.NotNull(item, nameof(item));

            return item.ConversationMessageItem;
        }
    }
}
