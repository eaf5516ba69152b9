/*
 * Names the screens a device can show, such as contacts, conversations, info pages, filters,
 * presence, favorites, history search, hashtags and the dock.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens
{
    public enum DeviceScreenType
    {
        ContactsFromDesktopScreen,
        PrivateConversationScreen,
        MoveIm,
        MultipartyConversationScreen,
        ChatRoomsFromDesktopScreen,
        ChatRoomConversationScreen,
        ChatRoomInfoScreen,
        UserInfoScreen,
        MultipartyChatInfoScreen,
        InviteMultipartyChatUsersScreen,
        FilterScreen,
        PresenceScreen,
        FavoritesScreen,
        HistorySearch,
        Hashtags,
        Dock
    }
}
