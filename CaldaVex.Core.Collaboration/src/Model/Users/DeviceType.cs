/*
 * Lists device kinds, and the default value zero is Computer, not Undefined.
 */
namespace CaldaVex.Core.Collaboration.Model.Users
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
