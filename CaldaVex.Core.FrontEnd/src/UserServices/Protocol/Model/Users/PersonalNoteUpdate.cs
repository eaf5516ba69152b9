namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update personal note of a user.
  /// </summary>
  public sealed class PersonalNoteUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// The note is not checked.
    /// </summary>
    public PersonalNoteUpdate(string note)
    {
      this.Note = note;
    }

    public string Note { get; }
  }
}
