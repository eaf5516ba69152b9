namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// Base class for updates of one hashtag of a conversation.
  /// </summary>
  public abstract class AbstractHashtagUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractHashtagUpdate"/> type.
    /// </summary>
    protected AbstractHashtagUpdate()
    {
    }

    /// <summary>
    /// Gets whether the given update is of the same kind as this one.
    /// </summary>
    /// <param name="other">The other update.</param>
    /// <returns><see langword="true" /> if both updates are of the same type; otherwise, <see langword="false" />.</returns>
    public bool TypeEquals(AbstractHashtagUpdate other)
    {
      return other != null && other.GetType() == this.GetType();
    }
  }
}
