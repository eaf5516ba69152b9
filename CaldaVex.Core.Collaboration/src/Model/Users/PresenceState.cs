/*
 * Lists presence states spaced in hundreds, with idle states fifty above their base state, so
 * Available 100 becomes AvailableIdle 150. Unknown, at zero, is the default.
 */
namespace CaldaVex.Core.Collaboration.Model.Users
{
    public enum PresenceState
    {
        Unknown = 0,
        Available = 100,
        AvailableIdle = 150,
        Busy = 200,
        BusyIdle = 250,
        DoNotDisturb = 300,
        BeRightBack = 400,
        Away = 500,
        Offline = 600,
        Inactive = 700,
    }
}
