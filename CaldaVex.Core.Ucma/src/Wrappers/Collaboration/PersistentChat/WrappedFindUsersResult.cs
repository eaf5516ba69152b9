/*
 * Result of a user search in the Management namespace: the users found and a flag for too many
 * results. The user sequence must be non-null and is kept as given.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    namespace Management
    {
        public sealed class WrappedFindUsersResult
        {
            #region Constructors

            public WrappedFindUsersResult(IEnumerable<WrappedUserPrincipalSummary> users, bool tooManyResults)
            {
                AssertionHelper.NotNull(users, "users");

                this.Users          = users;
                this.TooManyResults = tooManyResults;
            }

            #endregion

            #region Properties

            public IEnumerable<WrappedUserPrincipalSummary> Users { get; }

            public bool TooManyResults { get; }

            #endregion
        }
    }
}
