namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Updates the photo url.
  /// </summary>
  public sealed class PhotoUrlUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="PhotoUrlUpdate"/> type.
    /// </summary>
    public PhotoUrlUpdate(string photoUrl)
    {
      // The photo URL is not checked.
      this.PhotoUrl = photoUrl;
    }

    /// <summary>
    /// Gets the updated photo url.
    /// </summary>
    public string PhotoUrl { get; }
  }
}
