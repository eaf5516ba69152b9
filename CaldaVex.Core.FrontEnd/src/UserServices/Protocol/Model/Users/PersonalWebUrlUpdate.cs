namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update personal web Url of a user.
  /// </summary>
  public sealed class PersonalWebUrlUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// The URL is not checked.
    /// </summary>
    public PersonalWebUrlUpdate(string url)
    {
      this.Url = url;
    }

    public string Url { get; }
  }
}
