namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search
{
  /// <summary>
  /// A date option representing an explicit date.
  /// </summary>
  public class OnDateOption
    : AbstractDateOption
  {
    /// <summary>
    /// Initialises a new instance of the OnDateOption class using the supplied parameter.
    /// </summary>
    public OnDateOption(long date)
    {
      // Unix time in milliseconds UTC; 1287110109519 has 13 digits. No check here enforces this.
      this.Date = date;
    }

    /// <summary>
    /// Gets or sets a value representing a unix timestamp, in milliseconds (exactly 13 digits), such as `1287110109519`. The date is always specified in UTC.
    /// </summary>
    public long Date { get; set; }
  }
}
