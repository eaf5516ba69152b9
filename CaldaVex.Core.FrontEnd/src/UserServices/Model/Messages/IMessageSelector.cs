namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Gets the conversation message held by an item of a messages model, so that conversation and
    /// filter items can be handled the same way.
    /// </summary>
    /// <typeparam name="TMessage">The type of the items.</typeparam>
    internal interface IMessageSelector<in TMessage>
    {
        /// <summary>
        /// Gets the conversation message held by the item.
        /// </summary>
        /// <param name="item">The item. Non-<c>null</c>.</param>
        /// <returns>The conversation message.</returns>
        ConversationMessageItem GetMessage(TMessage item);
    }
}
