/*
 * Reasons a client request fails validation. Most are a required field that was not specified, and
 * the rest are values that are invalid or unsupported.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    public enum ClientRequestValidationErrorCode
    {
        /// <summary>
        /// Values are implicit and follow declaration order: this member is 0 and AliasNotSpecified
        /// is 36. Adding a member anywhere but the end renumbers every member after it.
        /// </summary>
        ClientPreferencesPackageNotSpecified,
        ConversationIdNotSpecified,
        ConversationNameNotSpecified,
        DeviceIdNotSpecified,
        DevicePushTokenNotSpecified,
        FavoritesNotSpecified,
        GroupChatNotSupported,
        ImNotSupported,
        InvalidHistoryLength,
        InvalidSearchLimit,
        InvalidSubscriptionUpdate,
        InvalidRangeDateOption,
        MessageIdsNotSpecified,
        MessageNotSpecified,
        NotificationPreferenceNotSpecified,
        PreferenceNameNotSpecified,
        PreferenceValueNotSpecified,
        SearchIdNotSpecified,
        SearchTermNotSpecified,
        SessionIdNotSpecified,
        SubjectNotSpecified,
        SubscriptionUpdateNotSpecified,
        /// <summary>
        /// Counting from 0 at the first member, this member's value is 22.
        /// </summary>
        AuthenticationTokenNotSpecified,
        InvalidDisabledModalities,
        UsersNotSpecified,
        ConversationIdInvalid,
        CallIdNotSpecified,
        SdpNotSpecified,
        CallIdInvalid,
        ParticipantListNotSpecified,
        SynchronizationIdNotSpecified,
        FoldersNotSpecified,
        FolderIdNotSpecified,
        FolderNameNotSpecified,
        FolderNodeIdsNotSpecified,
        InvalidUnsupportedModalities,
        AliasNotSpecified
    }
}
