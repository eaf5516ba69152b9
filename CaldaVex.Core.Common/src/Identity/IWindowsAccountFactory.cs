namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Resolves user names to Windows accounts.
    /// </summary>
    public interface IWindowsAccountFactory
    {
        /// <summary>
        /// Resolves the given user name to a Windows account.
        /// </summary>
        /// <param name="userName">The user name (DOMAIN\name, name@domain, .\name or LocalSystem).</param>
        /// <returns>The account.</returns>
        /// <exception cref="WindowsAccountResolutionException">Thrown when the user name is not valid or names no account.</exception>
        IWindowsAccount CreateWindowsAccount(string userName);
    }
}
