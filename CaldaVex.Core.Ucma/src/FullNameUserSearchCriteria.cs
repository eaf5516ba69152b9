using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Specifies user properties to search against in a full name-based user search.
    /// </summary>
    internal sealed class FullNameUserSearchCriteria : IUserSearchCriteria
    {
        /// <summary>
        /// Partial or complete first name of a user.
        /// </summary>
        public string FirstName { get; }

        /// <summary>
        /// Partial or complete last name of a user.
        /// </summary>
        public string LastName { get; }

        /// <summary>
        /// Partial or complete full name of a user.
        /// </summary>
        public string FullName { get; }

        /// <summary>
        /// All three names must be non-null and non-empty, so a search on a partial name still
        /// needs every part filled in.
        /// </summary>
        public FullNameUserSearchCriteria(string firstName, string lastName, string fullName)
        {
            AssertionHelper.NotNullOrEmpty(firstName, nameof(firstName));
            AssertionHelper.NotNullOrEmpty(lastName, nameof(lastName));
            AssertionHelper.NotNullOrEmpty(fullName, nameof(fullName));

            FirstName = firstName;
            LastName = lastName;
            FullName = fullName;
        }

        public override string ToString()
        {
            // The values are written between quotes so that leading or trailing spaces in a name
            // stay visible in logs.
            return $"[Full Name User Search Criteria: First Name='{FirstName}', Last Name='{LastName}', Full Name='{FullName}']";
        }
    }
}
