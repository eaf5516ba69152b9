namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Updates the subject of the current meeting.
  /// </summary>
  public sealed class MeetingSubjectUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MeetingSubjectUpdate"/> type.
    /// </summary>
    public MeetingSubjectUpdate(string subject)
    {
      // Updates the subject of the user's current meeting; the value is not checked.
      this.Subject = subject;
    }

    /// <summary>
    /// Gets the updated meeting subject.
    /// </summary>
    public string Subject { get; }
  }
}
