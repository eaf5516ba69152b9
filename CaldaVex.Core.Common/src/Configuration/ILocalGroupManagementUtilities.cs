using System.Security.Principal;
using CaldaVex.Core.Common.Identity;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Reads and changes the membership of local groups of this machine.
    /// </summary>
    public interface ILocalGroupManagementUtilities
    {
        /// <summary>
        /// Determines whether the account is a direct member of the local group.
        /// </summary>
        /// <param name="account">The account.</param>
        /// <param name="group">The security identifier of the local group.</param>
        /// <returns><c>true</c> if the account is a member; otherwise, <c>false</c>.</returns>
        /// <exception cref="LocalGroupManagementException">Thrown when the membership cannot be read.</exception>
        bool IsInGroup(IWindowsAccount account, SecurityIdentifier group);

        /// <summary>
        /// Adds the account to the local group; an account that is a member already stays one.
        /// </summary>
        /// <param name="account">The account.</param>
        /// <param name="group">The security identifier of the local group.</param>
        /// <exception cref="LocalGroupManagementException">Thrown when the account cannot be added.</exception>
        void AddToGroup(IWindowsAccount account, SecurityIdentifier group);
    }
}
