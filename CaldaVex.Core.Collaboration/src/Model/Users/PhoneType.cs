/*
 * Lists phone number kinds, and the default value zero is Mobile.
 */
namespace CaldaVex.Core.Collaboration.Model.Users
{
    public enum PhoneType
    {
        Mobile,
        Home,
        Work,
        IP,
        Other
    }
}
