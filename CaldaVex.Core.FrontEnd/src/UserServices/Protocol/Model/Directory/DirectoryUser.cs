namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Directory
{
  /// <summary>
  /// A user in the directory network.
  /// </summary>
  public sealed class DirectoryUser
  {
    /// <summary>
    /// Gets or sets the user`s company, if any.
    /// </summary>
    public string Company { get; set; }

    /// <summary>
    /// Gets or sets the user`s display name.
    /// </summary>
    public string DisplayName { get; set; }

    /// <summary>
    /// Gets or sets the user`s email address.
    /// </summary>
    public string Email { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if the user is internal or external to their organisation.
    /// </summary>
    public string External { get; set; }

    /// <summary>
    /// Gets or sets the user`s first name.
    /// </summary>
    public string FirstName { get; set; }

    /// <summary>
    /// Gets  or sets the user`s last name.
    /// </summary>
    public string LastName { get; set; }

    /// <summary>
    /// Gets or sets the unique user ID.
    /// </summary>
    public string UserId { get; set; }

    /// <summary>
    /// Gets or sets the username.
    /// </summary>
    public string UserName { get; set; }
  }
}
