namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// Updates the topic of a group.
  /// </summary>
  public sealed class TopicUpdate
    : AbstractGroupUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="TopicUpdate"/> type.
    /// </summary>
    /// <param name="topic">The topic of the group.</param>
    public TopicUpdate(string topic)
    {
      this.Topic = topic;
    }

    /// <summary>
    /// Gets the topic of the group.
    /// </summary>
    public string Topic { get; }
  }
}
