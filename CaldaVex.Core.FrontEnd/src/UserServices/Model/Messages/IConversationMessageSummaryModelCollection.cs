namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;

    /// <summary>
    /// Contract of <see cref="ConversationMessageSummaryModelCollection"/>, as its callers use it.
    /// </summary>
    internal interface IConversationMessageSummaryModelCollection : IModelCollection<IConversationMessageSummaryModel>
    {
    }
}
