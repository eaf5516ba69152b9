/*
 * Request naming a source conversation, a target group and the message IDs to move. Unlike most
 * requests here, the constructor asserts that all three are non-null before storing them.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Move a private conversation into a group, persisting some or all of the conversation.
  /// </summary>
  public sealed class MovePrivateConversationRequest
    : BaseClientRequest
  {
    public MovePrivateConversationRequest(int incomingRequestId, string sourceConversationId, string targetGroupId, IEnumerable<string> messageIds)
      : base(incomingRequestId)
    {
      AssertionHelper.NotNull(sourceConversationId, nameof(sourceConversationId));
      AssertionHelper.NotNull(targetGroupId, nameof(targetGroupId));
      // Only null is checked, so an empty message list or empty ID strings still pass.
      AssertionHelper.NotNull(messageIds, nameof(messageIds));

      this.SourceConversationId = sourceConversationId;
      this.TargetGroupId = targetGroupId;
      this.MessageIds = messageIds;
    }

    public IEnumerable<string> MessageIds { get; }

    public string TargetGroupId { get; }

    public string SourceConversationId { get; }
  }
}
