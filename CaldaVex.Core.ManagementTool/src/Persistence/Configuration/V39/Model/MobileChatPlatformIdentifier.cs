/*
 * Mobile chat platform identifiers in the V39 model, with fixed values 0 to 3.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum MobileChatPlatformIdentifier
    {
        BlackBerry = 0,
        BlackBerry10 = 1,
        Apple = 2,
        Android = 3
    }
}
