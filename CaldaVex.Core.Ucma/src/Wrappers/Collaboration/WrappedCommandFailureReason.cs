/*
 * Enumerates command failure reasons in alphabetical order. Values count from 0 in that order, so
 * an unset field reads ConferenceDoesNotExist and adding a member shifts those after it.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public enum WrappedCommandFailureReason
    {
        ConferenceDoesNotExist,
        ConferenceExists,
        Forbidden,
        InvalidConferenceId,
        MaximumConferencesExceeded,
        MaximumMeetingSizeExceeded,
        MediaNotSupported,
        NotSupported,
        OtherFailure,
        RequestCancelled,
        RequestMalformed,
        RequestTooLarge,
        ServerBusy,
        Timeout,
        Unauthorized,
        Unknown,
        UserBusy,
        UserDeclined,
        UserDenied,
        UserDoesNotExist,
        UserNotAnswered,
        UserRemoved,
        UserUnknown
    }
}
