/*
 * Maps a raw search term to the user search criteria to apply.
 */
namespace CaldaVex.Core.Ucma.Contacts
{
    internal interface IUserSearchCriteriaProvider
    {
        IUserSearchCriteria GetUserSearchCriteria( string searchTerm );
    }
}
