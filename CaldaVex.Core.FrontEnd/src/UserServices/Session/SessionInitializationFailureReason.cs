/*
 * Ways that starting a session can fail: pool disconnection, a duplicate session, or prior
 * removal.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    internal enum SessionInitializationFailureReason
    {
        DisconnectedFromPool,
        DuplicateSession,
        SessionAlreadyRemoved
    }
}
