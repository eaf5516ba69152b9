/*
 * Kinds of user device; a zero or default value is Computer, not Undefined.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
    public enum DeviceType
    {
        Computer,
        Custom,
        DeskPhone,
        Mobile,
        Web,
        Undefined
    }
}
