namespace CaldaVex.Core.Collaboration.Model.Filters
{
    /// <summary>
    /// A criterion that a filter matches chats against (chats, contacts or text).
    /// </summary>
    public interface IMatchCriteria
    {
    }
}
