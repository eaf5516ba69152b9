/*
 * Client request to search for users by a single term, stored as given without null or empty
 * checks.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  public sealed class SearchForUsersRequest
    : BaseClientRequest
  {
    public SearchForUsersRequest(int incomingRequestId, string searchTerm)
      : base(incomingRequestId)
    {
      this.SearchTerm = searchTerm;
    }

    /// <summary>
    /// Gets the search term.
    /// </summary>
    public string SearchTerm { get; }
  }
}
