using System.DirectoryServices;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Limits how many entries one Active Directory search returns at a time.
    /// </summary>
    public interface IActiveDirectorySearchLimitCriteria
    {
        /// <summary>
        /// Applies the limit to the given directory searcher.
        /// </summary>
        /// <param name="directorySearcher">The searcher to limit.</param>
        void ApplyTo(DirectorySearcher directorySearcher);
    }
}
