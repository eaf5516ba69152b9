namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update Time Zone Bias Update
  /// </summary>
  public sealed class TimeZoneBiasUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Bias is in minutes; null means the bias is unknown.
    /// </summary>
    public TimeZoneBiasUpdate(long? timeZoneBiasMinutes)
    {
      this.TimeZoneBiasMinutes = timeZoneBiasMinutes;
    }

    public long? TimeZoneBiasMinutes { get; }
  }
}
