/*
 * Immutable search criteria holding one free-text term, which is required to be non-empty and is
 * shown by ToString for logging.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    internal sealed class AnyTermUserSearchCriteria : IUserSearchCriteria
    {
        public AnyTermUserSearchCriteria(string searchTerm)
        {
            // Both null and the empty string are rejected, so SearchTerm always has at least one
            // character.
            AssertionHelper.NotNullOrEmpty(searchTerm, "searchTerm");

            this.SearchTerm = searchTerm;
        }

        public string SearchTerm { get; private set; }

        public override string ToString()
        {
            return "[Any Term User Search Criteria: Search Term='" + this.SearchTerm + "']";
        }
    }
}
