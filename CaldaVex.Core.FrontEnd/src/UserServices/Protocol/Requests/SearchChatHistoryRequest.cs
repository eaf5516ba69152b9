using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Searches for a chat history using a variety of criteria.
  /// </summary>
  public sealed class SearchChatHistoryRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="SearchChatHistoryRequest"/> type.
    /// </summary>
    public SearchChatHistoryRequest(int incomingRequestId, string chatId, string searchCriteria, bool matchCase, bool matchExact,
      AbstractDateOption dateOption, int limit, string searchId, string relativeMessageId, SearchDirection relativeDirection)
      : base(incomingRequestId)
    {
      this.ChatId = chatId;
      this.SearchCriteria = searchCriteria;
      this.MatchCase = matchCase;
      this.MatchExact = matchExact;
      this.DateOption = dateOption;
      // The limit is not range checked, so zero or negative values pass through.
      this.Limit = limit;
      this.SearchId = searchId;
      // The relative message ID may be null; the direction only matters when it is set.
      this.RelativeMessageId = relativeMessageId;
      this.RelativeDirection = relativeDirection;
    }

    public string ChatId { get; }

    /// <summary>
    /// Gets the search criteria.
    /// </summary>
    public string SearchCriteria { get; }

    /// <summary>
    /// Gets a value indicating whether or not to match case on any found messages.
    /// </summary>
    public bool MatchCase { get; }

    /// <summary>
    /// Gets a value indicating whether or not the search should just be a string containment operation, or should search
    /// for complete word matches only.
    /// </summary>
    public bool MatchExact { get; }

    /// <summary>
    /// Gets the date option that specifies the required search range.
    /// </summary>
    public AbstractDateOption DateOption { get; }

    /// <summary>
    /// Gets the maximum number of elements to return.
    /// </summary>
    public int Limit { get; }

    /// <summary>
    /// Gets the search ID if we are continuing a conversation search
    /// </summary>
    public string SearchId { get; }

    /// <summary>
    /// Gets the message ID that we are searching away from. Can be null.
    /// </summary>
    public string RelativeMessageId { get; }

    /// <summary>
    /// Gets the direction we are searching in relative to RelativeMessageID
    /// </summary>
    public SearchDirection RelativeDirection { get; }
  }
}
