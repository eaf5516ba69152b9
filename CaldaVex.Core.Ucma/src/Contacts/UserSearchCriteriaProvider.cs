/*
 * Turns free text into criteria by splitting it on whitespace. One word gives
 * AnyTermUserSearchCriteria; two or more give FullNameUserSearchCriteria with the first word, the
 * rest joined, and the normalized term.
 */
namespace CaldaVex.Core.Ucma.Contacts
{
    using CaldaVex.Core.Common.Runtime;
    using System;
    using System.Linq;

    internal sealed class UserSearchCriteriaProvider : IUserSearchCriteriaProvider
    {
        public IUserSearchCriteria GetUserSearchCriteria(string searchTerm)
        {
            AssertionHelper.NotNullOrEmpty(searchTerm, "searchTerm");

            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps, so " x  y " yields [x, y] and the normalized term "x y".
            var searchTerms = searchTerm.Split(
                (char[])null,
                StringSplitOptions.RemoveEmptyEntries);
            var normalizedSearchTerm = string.Join(" ", searchTerms);

            // "x" gives AnyTerm(x), and "x y z" gives FullName(x, "y z", "x y z"). A term made
            // only of whitespace throws ArgumentException.
            return searchTerms.Length == 0
                ? throw new ArgumentException("Cannot search for users with the given search term '" + searchTerm + "' as the term does not contain any parts.", "searchTerm")
                : searchTerms.Length == 1 
                    ? (IUserSearchCriteria)new AnyTermUserSearchCriteria(searchTerms[0])
                    : searchTerms.Length == 2
                        ? (IUserSearchCriteria)new FullNameUserSearchCriteria(searchTerms[0], searchTerms[1], normalizedSearchTerm)
                        : new FullNameUserSearchCriteria(searchTerms[0], string.Join(" ", searchTerms.Skip(1)), normalizedSearchTerm);
        }
    }
}
