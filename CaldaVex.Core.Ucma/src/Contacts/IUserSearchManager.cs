using System;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Infrastructure.Exchange;

namespace CaldaVex.Core.Ucma.Contacts
{
    /// <summary>
    /// Describes the ability to query for user information.
    /// </summary>
    internal interface IUserSearchManager : System.IDisposable
    {
        /// <summary>
        /// Queries for user information based on the given <paramref name="searchTerm"/>.
        ///
        /// The following details metadata sources queried and search priority:
        /// <list type="number">
        /// <item>
        /// <term>Exchange Online Personal Contacts</term>
        /// <description>
        /// Sent when <see cref="IUserSearchCriteriaProvider.GetUserSearchCriteria"/> sets
        /// <see cref="IUserSearchCriteria.PersonalContactSearchCriteria"/>.  See external documentation
        /// for <see cref="ExchangeSite.QueryUsers"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Exchange Online Directory Users</term>
        /// <description>
        /// This operation is enabled when <see cref="IUserSearchCriteria.DirectoryUserSearchCriteria"/> is true.
        /// Uses <see cref="ExchangeSite.BuildUpAD"/> to determine the network addresses on which to query for
        /// users.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Active Directory Users</term>
        /// <description>
        /// This operation is enabled when <see cref="IUserSearchCriteria.DirectoryUserSearchCriteria"/> is true.
        /// Uses <see cref="IActiveDirectorySearcher"/> to query a configured Active Directory.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Exchange Online Contacts</term>
        /// <description>
        /// This operation is enabled when <see cref="IUserSearchCriteria.DirectoryContactSearchCriteria"/> is true.
        /// Uses <see cref="ExchangeSite.BuildUpAD"/> to determine the network addresses on which to query for
        /// contacts.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Active Directory Contacts</term>
        /// <description>
        /// This operation is enabled when <see cref="IUserSearchCriteria.DirectoryContactSearchCriteria"/> is true.
        /// Uses <see cref="IActiveDirectorySearcher"/> to query a configured Active Directory.
        /// </description>
        /// </item>
        /// </list>
        ///
        /// Each metadata query may return with user or contact records. Records from AD Users will take priority over
        /// records from contacts meaning if a user and contact with the same SIP address is found, then the contact info
        /// is discarded in favor of the user info.
        ///
        /// Skype "super users" detail an additional metadata source along with Exchange Online and Active Directory:
        ///
        /// <list type="number">
        /// <item>
        /// <term>Skype for Business Client Contacts</term>
        /// <description>
        /// This operation is enabled when
        /// <see cref="IUserSearchCriteria.ReachableContactSearchCriteria"/> is true.
        /// Leverages the Skype for Business on the machine to determine what presentity
        /// and containership/group membership the currently logged-in Skype user
        /// has.
        /// </description>
        /// </item>
        /// </list>
        /// </summary>
        /// <param name="searchTerm">Identifies the record to find.</param>
        /// <param name="progressHandler">Receives asynchronous notification of the search operation's progress.</param>
        /// <param name="cancellationToken">Allows cancellation of the query's operation.</param>
        /// <returns>Returns the result of a successfully completed query operation.</returns>
        Task<IncrementalOperationResult<string, Core.Collaboration.Model.Users.User>> SearchUsersAsync( string searchTerm,
                                                                                                         IProgress<QueryProgressNotification<string, Core.Collaboration.Model.Users.User>> progressHandler,
                                                                                                         CancellationToken cancellationToken );
    }
}
