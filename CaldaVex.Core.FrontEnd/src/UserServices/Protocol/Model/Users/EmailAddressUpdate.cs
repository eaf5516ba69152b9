namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update email address of a user.
  /// </summary>
  public sealed class EmailAddressUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// The address is not validated here.
    /// </summary>
    public EmailAddressUpdate(string emailAddress)
    {
      this.EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }
  }
}
