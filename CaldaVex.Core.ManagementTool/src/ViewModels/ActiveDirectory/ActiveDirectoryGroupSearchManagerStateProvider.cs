/*
 * Holds the searcher shared between the group search manager and the operations it queues.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
    using CaldaVex.Core.Common.ActiveDirectory;

    internal sealed class ActiveDirectoryGroupSearchManagerStateProvider
    {
        public ILdapConnectionActiveDirectorySearcher ActiveDirectorySearcher { get; set; }
    }
}
