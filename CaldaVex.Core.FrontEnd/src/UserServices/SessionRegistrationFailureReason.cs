/*
 * Reasons session registration can fail. Unknown is last, so the default value 0 is
 * DuplicateSession.
 */
namespace CaldaVex.Core.FrontEnd.UserServices
{
    public enum SessionRegistrationFailureReason
    {
        DuplicateSession,
        SessionDoesNotExist,
        SessionNotHomedLocally,
        SessionInvalidState,
        ConnectionFailure,
        Unknown
    }
}
