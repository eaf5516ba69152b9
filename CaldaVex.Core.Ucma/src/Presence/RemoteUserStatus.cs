/*
 * Status passed along with remote metadata updates to tell apart internal, external and
 * non-existent users.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    internal enum RemoteUserStatus
    {
        Internal,
        External,
        NonExistent
    }
}
