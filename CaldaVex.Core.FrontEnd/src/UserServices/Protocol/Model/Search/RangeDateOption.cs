namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search
{
  /// <summary>
  /// A date option representing a date range.
  /// </summary>
  public class RangeDateOption
    : AbstractDateOption
  {
    /// <summary>
    /// Initialises a new instance of the RangeDateOption class using the supplied parameters.
    /// </summary>
    public RangeDateOption(long fromDate, long toDate)
    {
      // Both bounds are unix milliseconds UTC; nothing checks that the start precedes the end.
      this.FromDate = fromDate;
      this.ToDate = toDate;
    }

    /// <summary>
    /// Gets the start date of the range, in a unix timestamp, in milliseconds (exactly 13 digits), such as `1287110109519`.
    /// </summary>
    public long FromDate { get; }

    /// <summary>
    /// Gets the end date of the range, in a unix timestamp, in milliseconds (exactly 13 digits), such as `1287110109519`.
    /// </summary>
    public long ToDate { get; }
  }
}
