/*
 * Sort order, ascending or descending, with Asc as the zero default.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search
{
    public enum SortDirection
    {
        Asc,
        Desc
    }
}
