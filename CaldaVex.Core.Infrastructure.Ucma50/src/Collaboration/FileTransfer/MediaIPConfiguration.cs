/*
 * Chooses IPv4 only, IPv6 only, or both address families for media.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal enum MediaIPConfiguration
    {
        IPv4Only,
        IPv6Only,
        DualStack
    }
}
