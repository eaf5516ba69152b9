namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Metadata saying whether a mobile device should notify the user of an update.
  /// </summary>
  public sealed class NotificationMetadata
    : AbstractMetadata
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="NotificationMetadata"/> type.
    /// </summary>
    /// <param name="isNotifiable">Whether the device should notify the user.</param>
    public NotificationMetadata(bool isNotifiable)
    {
      this.IsNotifiable = isNotifiable;
    }

    /// <summary>
    /// Gets whether the device should notify the user.
    /// </summary>
    public bool IsNotifiable { get; }
  }
}
