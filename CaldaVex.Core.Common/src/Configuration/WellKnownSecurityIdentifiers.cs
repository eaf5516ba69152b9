using System.Security.Principal;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Security identifiers of built-in accounts and groups that are the same on every Windows machine.
    /// </summary>
    public static class WellKnownSecurityIdentifiers
    {
        /// <summary>
        /// Gets the local group BUILTIN\Performance Log Users (S-1-5-32-559), whose members may log performance data.
        /// </summary>
        public static SecurityIdentifier LocalPerformanceLogUsersGroup { get; } = new SecurityIdentifier(WellKnownSidType.BuiltinPerformanceLoggingUsersSid, null);
    }
}
