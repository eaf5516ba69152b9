namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// A Windows account, e.g. the one a service runs under.
    /// </summary>
    public interface IWindowsAccount
    {
        /// <summary>
        /// Gets the user name of the account as it was given (e.g. DOMAIN\name, name@domain or LocalSystem).
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Gets a value indicating whether the account is the local system account, which holds every right and
        /// privilege on the machine already.
        /// </summary>
        bool IsLocalSystem { get; }

        /// <summary>
        /// Gets the security identifier of the account.
        /// </summary>
        WindowsAccountSecurityIdentifier SecurityIdentifier { get; }
    }
}
