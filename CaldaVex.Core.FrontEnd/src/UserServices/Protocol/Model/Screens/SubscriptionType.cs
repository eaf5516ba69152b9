/*
 * Kinds of subscription a client can hold, from contact and group lists to conversations, search,
 * unread counts, composing states and calls.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens
{
    /// <summary>
    /// Values run by position from zero, Contacts 0 to Calls 29, so inserting a member before the
    /// end renumbers every later one.
    /// </summary>
    public enum SubscriptionType
    {
        Contacts,
        GlobalPrivateChatState,
        DesktopContacts,
        DesktopGroups,
        GroupConversation,
        GroupDirectory,
        GroupInfo,
        Groups,
        HistorySearch,
        Filter,
        PrivateConversation,
        SpecificUser,
        UnreadCount,
        Hashtags,
        FilterUnreadCount,
        Favorites,
        ConversationMessagesSummary,
        UserInfo,
        AllGroupConversations,
        AllPrivateConversations,
        MultipartyChats,
        AllHashtags,
        AllGroupInfo,
        MultipartyConversation,
        AllMultipartyConversations,
        MultipartyChatInfo,
        AllMultipartyChatInfo,
        AllComposingStates,
        ConversationComposingStates,
        Calls
    }
}
