using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Session
{
    /// <summary>
    /// Looks up the local user's email address from the user identifier.
    /// </summary>
    internal interface ILocalUserEmailAddressManager
    {
        Task ResolveLocalUserEmailAddressAsync(string userId);
    }
}
