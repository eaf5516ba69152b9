using System.ComponentModel;
using CaldaVex.Core.Common.Configuration.AccountPrivileges;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // Provides a manager for user rights assignments for accounts
    // 
    // Implements: IAccountPrivilegesManager
    internal sealed class AccountPrivilegesManager : IAccountPrivilegesManager
    {
        // Gets whether the specified account has the specified privilege
        // 
        // privilege: Privilege to find
        // account: Account to find privilege for
        // 
        // Returns: Whether account has specified privilege
        public bool HasPrivilege(string privilege, IWindowsAccount account)
        {
            AssertionHelper.NotNull(privilege, nameof(privilege));
            AssertionHelper.NotNull(account, nameof(account));

            try
            {
                return AccountPrivilegesApi.HasPrivilege(privilege, account);
            }
            catch (Win32Exception e)
            {
                Logger.Error("Could not determine whether account '{0}' has privilege '{1}'. See the exception for details.", e, account, privilege);
                // A failed lookup is reported as not having the privilege, so a caller may try to
                // add a privilege the account already holds.
                return false;
            }
        }


        // Adds the specified privilege to the specified account
        // 
        // privilege: Privilege to add to user
        // account: Account to add privilege to
        public void AddPrivilege(string privilege, IWindowsAccount account)
        {
            AssertionHelper.NotNull(privilege, nameof(privilege));
            AssertionHelper.NotNull(account, nameof(account));

            // Unlike HasPrivilege, errors are not caught here, so a Win32Exception reaches the
            // caller.
            AccountPrivilegesApi.AddPrivilege(privilege, account);
        }
    }
}
