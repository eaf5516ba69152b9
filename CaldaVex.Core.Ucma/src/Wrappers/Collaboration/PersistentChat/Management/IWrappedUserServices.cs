/*
 * Declares user services that search for users by first name, last name and email.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.Management
{
    public interface IWrappedUserServices
    {
        Task<WrappedFindUsersResult> FindUsersAsync(string firstName, string lastName, string email);
    }
}
