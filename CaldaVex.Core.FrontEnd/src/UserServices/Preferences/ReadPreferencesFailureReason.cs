/*
 * Lists why reading preferences can fail, with Conflict added to the notification reasons.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal enum ReadPreferencesFailureReason
    {
        Unknown,
        InvalidData,
        Conflict
    }
}
