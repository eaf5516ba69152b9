namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update job title of a user.
  /// </summary>
  public sealed class JobTitleUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// The job title is not checked.
    /// </summary>
    public JobTitleUpdate(string jobTitle)
    {
      this.JobTitle = jobTitle;
    }

    public string JobTitle { get; }
  }
}
