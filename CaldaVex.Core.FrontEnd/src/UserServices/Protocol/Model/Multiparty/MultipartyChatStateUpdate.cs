namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  using System.Collections.Generic;
  using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

  /// <summary>
  /// Updates the state of a multiparty chat, with the reason of the change and the metadata that goes with it.
  /// </summary>
  public sealed class MultipartyChatStateUpdate
    : AbstractMultipartyChatUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MultipartyChatStateUpdate"/> type.
    /// </summary>
    /// <param name="state">The state of the chat.</param>
    /// <param name="stateChangeReason">The reason of the last state change, if known.</param>
    /// <param name="metadata">The metadata of the change (for an incoming chat, its active modalities).</param>
    /// <param name="originatorPrivateChatId">The ID of the private chat the multiparty chat was escalated from, if any.</param>
    public MultipartyChatStateUpdate(MultipartyChatState state, MultipartyChatStateChangeReason? stateChangeReason, IEnumerable<AbstractMetadata> metadata, string originatorPrivateChatId)
    {
      this.State = state;
      this.StateChangeReason = stateChangeReason;
      this.Metadata = metadata;
      this.OriginatorPrivateChatId = originatorPrivateChatId;
    }

    /// <summary>
    /// Gets the state of the chat.
    /// </summary>
    public MultipartyChatState State { get; }

    /// <summary>
    /// Gets the reason of the last state change, if known.
    /// </summary>
    public MultipartyChatStateChangeReason? StateChangeReason { get; }

    /// <summary>
    /// Gets the metadata of the change (for an incoming chat, its active modalities).
    /// </summary>
    public IEnumerable<AbstractMetadata> Metadata { get; }

    /// <summary>
    /// Gets the ID of the private chat the multiparty chat was escalated from, if any.
    /// </summary>
    public string OriginatorPrivateChatId { get; }
  }
}
