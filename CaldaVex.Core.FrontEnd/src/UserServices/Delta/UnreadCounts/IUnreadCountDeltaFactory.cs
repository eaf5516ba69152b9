/*
 * Creates an unread-count delta for one chat, tied to that chat's unread-count model.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts
{
    using Model.UnreadCounts;

    internal interface IUnreadCountDeltaFactory
    {
        IUnreadCountDelta CreateUnreadCountDelta(string chatId, IUnreadCountModel unreadCountModel);
    }
}
