/*
 * Lists presence activities with explicit values from zero to seven, and zero, the default, is
 * None.
 */
namespace CaldaVex.Core.Collaboration.Model.Users
{
    public enum PresenceActivity
    {
        None = 0,
        OutOfOffice = 1,
        InAConference = 2,
        OnThePhone = 3,
        OffWork = 4,
        InAMeeting = 5,
        UrgentInterruptionsOnly = 6,
        Inactive = 7
    }
}
