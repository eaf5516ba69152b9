/*
 * Write-only sink for a display name, contravariant in its type.
 */
namespace CaldaVex.Core.Ucma.Session
{
    internal interface IDisplayNamePublisher<in T>
    {
        T DisplayName { set; }
    }
}
