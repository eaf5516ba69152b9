using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    /// <summary>
    /// Sender rule for a filter; the contact list must be non-null but may be empty.
    /// </summary>
    public sealed class ContactMatchCriteria : IMatchCriteria
    {
        public ContactMatchCriteria(bool includeOwnMessages, IEnumerable<string> contactIds,
            MatchMode matchMode)
        {
            AssertionHelper.NotNull(contactIds, "contactIds");

            IncludeOwnMessages = includeOwnMessages;
            ContactIds = contactIds;
            MatchMode = matchMode;
        }

        /// <summary>
        /// Gets a value indicating whether or not to include own messages in the filter.
        /// </summary>
        public bool IncludeOwnMessages { get; }

        /// <summary>
        /// Gets the collection of contact IDs that this match criteria will search for.
        /// </summary>
        public IEnumerable<string> ContactIds { get; }

        /// <summary>
        /// Gets the mode in which to match senders (i.e. to match any one sender or all senders in ContactIds).
        /// </summary>
        public MatchMode MatchMode { get; }
    }
}
