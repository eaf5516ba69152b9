/*
 * Lists why reading notification preferences can fail: an unknown cause or invalid data.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal enum ReadNotificationPreferencesFailureReason
    {
        Unknown,
        InvalidData
    }
}
