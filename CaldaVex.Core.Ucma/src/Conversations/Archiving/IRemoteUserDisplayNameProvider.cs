/*
 * Looks up a display name synchronously from a user id.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IRemoteUserDisplayNameProvider
    {
        string GetDisplayName(string userId);
    }
}
