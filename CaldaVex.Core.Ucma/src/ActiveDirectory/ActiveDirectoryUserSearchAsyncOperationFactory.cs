/*
 * Creates a fresh user search operation on each call, sharing the formatter and searcher passed in
 * at construction. It also fixes the three directory attribute names requested:
 * msRTCSIP-PrimaryUserAddress as the SIP address, mail as the email and displayname as the display
 * name.
 */
using System;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    internal sealed class ActiveDirectoryUserSearchAsyncOperationFactory : IActiveDirectoryUserSearchAsyncOperationFactory
    {
        private readonly ILdapSearchFilterFormatter ldapSearchFilterFormatter;
        private readonly IActiveDirectorySearcher activeDirectorySearcher;

        public ActiveDirectoryUserSearchAsyncOperationFactory(ILdapSearchFilterFormatter ldapSearchFilterFormatter, IActiveDirectorySearcher activeDirectorySearcher)
        {
            AssertionHelper.NotNull(ldapSearchFilterFormatter, nameof(ldapSearchFilterFormatter));
            AssertionHelper.NotNull(activeDirectorySearcher, nameof(activeDirectorySearcher));

            this.ldapSearchFilterFormatter = ldapSearchFilterFormatter;
            this.activeDirectorySearcher = activeDirectorySearcher;
        }

        /// <summary>
        /// Only the criteria are checked here; the progress handler is passed through unchecked to
        /// the operation and its base class.
        /// </summary>
        public IAsyncOperation<IncrementalOperationResult<string, UserSearchResultEntry>> CreateActiveDirectoryUserSearchAsyncOperation(IUserSearchCriteria searchCriteria, IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler)
        {
            AssertionHelper.NotNull(searchCriteria, nameof(searchCriteria));

            return new ActiveDirectoryUserSearchAsyncOperation(searchCriteria, this.ldapSearchFilterFormatter, this.activeDirectorySearcher, "msRTCSIP-PrimaryUserAddress", "mail", "displayname", progressHandler);
        }
    }
}
