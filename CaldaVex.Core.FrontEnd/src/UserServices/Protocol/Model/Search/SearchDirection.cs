/*
 * The two directions a search can step in; Next is 0 and so the default.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search
{
    public enum SearchDirection
    {
        Next,
        Previous
    }
}
