/*
 * Lists the two filter matching modes, whitelist and blacklist.
 */
namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public enum MatchMode
    {
        Whitelist,
        Blacklist
    }
}
