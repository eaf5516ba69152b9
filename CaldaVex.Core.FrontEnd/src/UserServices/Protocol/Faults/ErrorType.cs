/*
 * Numbers each failure kind with an explicit value, so the numbers stay fixed even if members are
 * reordered.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults
{
public enum ErrorType
    {
        /// <summary>
        /// Unspecified is 0, which is the default of an uninitialized ErrorType.
        /// </summary>
        Unspecified = 0,
        LogOnFailed = 1,
        Disconnected = 2,
        GroupJoinFailed = 3,
        MessageSendingFailed = 4,
        StorySendingFailed = 5,
        AddContactFailed = 6,
        SearchHistoryFailed = 7,
        SearchUsersFailed = 8,
        GroupLeaveFailed = 9,
        /// <summary>
        /// The sequence skips 10 here and 18 before RequestGroupListFailed, so those numbers cast
        /// to ErrorType match no named member.
        /// </summary>
        FileUploadFailed = 11,
        FileDownloadFailed = 12,
        SetPresenceFailed = 13,
        SetPresenceMessageFailed = 14,
        LogOffFailed = 15,
        RemoveContactFailed = 16,
        SavePreferencesFailed = 17,
        RequestGroupListFailed = 19,
        RequestUserInfoFailed = 20,
        SubscribeUserFailed = 21,
        RequestChatHistoryFailed = 22,
        LoadPreferencesFailed = 23,
        ServiceNotAvailable = 24,
        GetChatIdFailed = 25,
        UnexpectedGroupLeave = 26,
        MoveImToGroupFailed = 27
    }
}
