namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  public sealed class LastActiveTimeUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="LastActiveTimeUpdate"/> type.
    /// </summary>
    /// <param name="timestamp">The UTC timestamp in unix ticks.</param>
    public LastActiveTimeUpdate(long? timestamp)
    {
      // Null means the last active time is unknown.
      this.Timestamp = timestamp;
    }

    /// <summary>
    /// Gets the update timestamp as unix ticks in UTC (or null if it is unknown).
    /// </summary>
    public long? Timestamp { get; }
  }
}
