/*
 * Presence states in steps of 100, idle variants 50 above their base (Busy 200, BusyIdle 250);
 * Unknown, at 0, is the default.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
    public enum PresenceState
    {
        Unknown       = 0,
        Available     = 100,
        AvailableIdle = 150,
        Busy          = 200,
        BusyIdle      = 250,
        DoNotDisturb  = 300,
        BeRightBack   = 400,
        Away          = 500,
        Offline       = 600
    }
}
