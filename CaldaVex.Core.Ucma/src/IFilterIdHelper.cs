/*
 * Declares generation of unique filter IDs and normalization of given ones.
 */
namespace CaldaVex.Core.Ucma
{
    public interface IFilterIdHelper
    {
        string GetUniqueFilterId();

        string Normalize( string filterId );
    }
}
