/*
 * Write-only sink for a user id string.
 */
namespace CaldaVex.Core.Ucma.Session
{
    internal interface IUserIdPublisher
    {
        string UserId { set; }
    }
}
