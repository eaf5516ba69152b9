namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates whether the local user may send messages to a group.
  /// </summary>
  public sealed class MessageSendableUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MessageSendableUpdate"/> type.
    /// </summary>
    /// <param name="isMessageSendable">Whether the local user may send messages to the group.</param>
    public MessageSendableUpdate(bool isMessageSendable)
    {
      this.IsMessageSendable = isMessageSendable;
    }

    /// <summary>
    /// Gets whether the local user may send messages to the group.
    /// </summary>
    public bool IsMessageSendable { get; }
  }
}
