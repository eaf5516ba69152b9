/*
 * Lists why writing preferences can fail, using the same members as the read reasons.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal enum WritePreferencesFailureReason
    {
        Unknown,
        InvalidData,
        Conflict
    }
}
