namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Criteria a user search runs with; each searcher acts on the kinds it understands
    /// (<see cref="AnyTermUserSearchCriteria"/>, <see cref="FullNameUserSearchCriteria"/>).
    /// </summary>
    internal interface IUserSearchCriteria
    {
    }
}
