using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     The <see cref="AddOrUpdateSessionResult"/> class provides encapsulation of the result of attempting to add or
    ///     update a session via the user services sessions cache.
    /// </summary>
    public sealed class AddOrUpdateSessionResult
    {
        /// <summary>
        ///     Gets an instance of <see cref="AddOrUpdateSessionResult"/> that represents an unchanged sessions cache,
        ///     i.e. no changes were instituted because the operation was not applicable.
        /// </summary>
        internal static AddOrUpdateSessionResult NotAddedOrUpdated { get; }
            = new AddOrUpdateSessionResult(false, Enumerable.Empty<IUserServicesSession>());

        /// <summary>
        ///     Initializes an instance of the <see cref="AddOrUpdateSessionResult"/> class.
        /// </summary>
        /// <param name="isAddedOrUpdated">True to indicate the session was added or updated, otherwise false.</param>
        /// <param name="removedSessions">The sessions that were removed due to the updated session.</param>
        internal AddOrUpdateSessionResult(bool isAddedOrUpdated, IEnumerable<IUserServicesSession> removedSessions)
        {
            // The shared NotAddedOrUpdated instance passes an empty sequence, so callers can
            // always enumerate RemovedSessions without a null check. Keeping this assertion
            // preserves that for every result.
            AssertionHelper.NotNull(removedSessions, "removedSessions");
            IsAddedOrUpdated = isAddedOrUpdated;
            // The sequence is stored as given and not copied. The cache hands over a list it has
            // finished filling, so later enumeration sees the full set of sessions to dispose.
            RemovedSessions = removedSessions;
        }

        /// <summary>
        ///     True to indicate the session was added or updated, otherwise false.
        /// </summary>
        public bool IsAddedOrUpdated { get; }

        /// <summary>
        ///     The sessions that were removed due to the updated session.
        /// </summary>
        public IEnumerable<IUserServicesSession> RemovedSessions { get; }
    }
}
