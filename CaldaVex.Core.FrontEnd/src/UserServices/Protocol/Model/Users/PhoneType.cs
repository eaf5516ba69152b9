/*
 * Kinds of user phone entry; Mobile is 0 and so the default.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
    public enum PhoneType
    {
        Mobile,
        Home,
        Work,
        Ip,
        Other,
    }
}
