/*
 * Numeric error codes for failed client operations, grouped in blocks of a thousand. In most
 * blocks the thousands part equals the value of an ErrorType member: for example 11007 / 1000 =
 * 11, the value of ErrorType.FileUploadFailed. Every member has an explicit value, so adding or
 * reordering members never shifts an existing number.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public enum ErrorCode
    {
        /// <summary>
        /// Zero is default(ErrorCode), so an unset field reads as Unspecified.
        /// </summary>
        Unspecified = 0,
        NotSupported = 1,

        /// <summary>
        /// This block has the same thousands part as ErrorType.LogOnFailed = 1, and nothing is
        /// assigned from 1016 to 1999.
        /// </summary>
        SipAddressEmpty = 1000,

        LogOnNameEmpty = 1001,

        LogOnNameInvalid = 1002,

        AuthenticateFailed = 1003,

        ServerError = 1004,

        AlreadyLoggedIn = 1005,

        UnableToResolveServer = 1006,

        UnableToConnectServer = 1007,

        PasswordExpired = 1008,

        AdLookupFailed = 1009,
        BadConfiguration = 1010,
        PreferencesError = 1011,
        SessionNotCreated = 1012,
        InvalidSsoToken = 1013,
        ServerLicenseNonCompliant = 1014,
        GroupChatNotEnabled = 1015,
        /// <summary>
        /// This block has the same thousands part as ErrorType.Disconnected = 2.
        /// </summary>
        InvalidSessionId = 2000,
        NoConnectorServerAvailable = 2001,
        KickedDueToFlooding = 2002,
        DuplicateSessionId = 2003,
        NotLoggedIn = 2004,
        GroupNameInvalid = 3000,
        NoJoinPermission = 3001,
        NoCreatePermission = 3002,
        JoinDisabled = 3003,
        GroupDisabled = 3004,
        NoPermission = 4000,
        UnableToResolveUser = 4001,
        BadGroupLink = 4002,
        IMDisabled = 4003,
        ChatRoomNotJoined = 4004,
        UserUnavailable = 4005,
        Declined = 4006,
        TimedOut = 4007,
        TooManySendingRequests = 4008,
        TooManyJoinedGroups = 4009,
        TooManyUserSubscriptions = 4010,
        ChatRoomNotLeft = 4011,
        GroupAlreadyJoined = 4012,
        StoryNotAuthenticated = 5000,
        StoryNotPermitted = 5001,
        StoryRecipientNotFound = 5002,
        StoryContentTooLong = 5003,
        StorySubjectTooLong = 5004,
        UserNotExist = 6000,
        InvalidUserId = 6001,
        InvalidSearchHistoryParameters = 7000,
        InvalidSearchUsersParameters = 8000,
        SearchUsersDisabled = 8001,
        SearchServerBusy = 8002,
        GroupNotJoined = 9000,
        LeaveDisabled = 9001,
        /// <summary>
        /// No block starts at 10000, just as no ErrorType member has the value 10.
        /// </summary>
        FileTooLargeAsConfigured = 11000,
        FileTooLargeUnderlying = 11001,
        UploadNotSupported = 11002,
        UploadNotEnabled = 11003,
        UploadServerError = 11004,
        UploadNotAuthenticated = 11005,
        UploadNotPermitted = 11006,
        StreamCouldNotBeRead = 11007,
        RecipientNotJoined = 11008,
        RecipientNotFound = 11009,
        TooManyUploadRequests = 11010,
        UploadServerTimedOut = 11011,
        InvalidUploadQueryString = 11012,
        InvalidDownloadUrl = 12000,
        DownloadNotPermitted = 12001,
        DownloadNotSupported = 12002,
        FileNotExist = 12003,
        DownloadServerError = 12004,
        TooManyDownloadRequests = 12005,
        /// <summary>
        /// Blocks 13000 to 16000 are unused. This one has the same thousands part as
        /// ErrorType.SavePreferencesFailed = 17.
        /// </summary>
        ConcurrentPreferencesUpdate = 17000,
        OutOfDate = 17001,
        /// <summary>
        /// ErrorType has no member with the value 18, so this block has no numeric partner there.
        /// </summary>
        MessageTooLong = 18000,
        /// <summary>
        /// This block starts at 19001, not 19000. 19001 / 1000 = 19, the value of
        /// ErrorType.RequestGroupListFailed.
        /// </summary>
        UnknownChatRequestType = 19001,
        InvalidContactId = 20000,
        GetGroupMetadataError = 21000,
        InvalidRequestId = 22000,
        InvalidChatId = 22001,
        InvalidGroupId = 22002,
        UnableToPublishPresence = 22003,
    }
}
