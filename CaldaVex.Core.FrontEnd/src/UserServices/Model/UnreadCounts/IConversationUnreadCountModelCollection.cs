namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    /// <summary>
    /// Holds one unread count model per conversation.
    /// </summary>
    internal interface IConversationUnreadCountModelCollection : IModelCollection<IConversationUnreadCountModel>
    {
    }
}
