/*
 * Presence activities a user can have; None is 0, so a default value means no activity.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
    public enum PresenceActivity
    {
        None,
        OutOfOffice,
        InAConference,
        OnThePhone,
        OffWork,
        InAMeeting,
        UrgentInterruptionsOnly,
        Inactive
    }
}
