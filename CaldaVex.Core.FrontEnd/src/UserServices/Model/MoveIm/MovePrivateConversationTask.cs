/*
 * Schedulable task that holds one move request (source conversation, target group, message ids)
 * and hands it to the move strategy when it runs.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Scheduling.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm
{
	internal sealed class MovePrivateConversationTask : ISchedulableTask
	{
		private readonly string sourceConversationId;
		private readonly string targetGroupId;
		/// <summary>
		/// Kept as the given sequence and enumerated twice: once for the log count and again inside
		/// the strategy.
		/// </summary>
		private readonly IEnumerable<long> messageIds;
		private readonly IMovePrivateConversationStrategy movePrivateConversationStrategy;

		public MovePrivateConversationTask(string sourceConversationId, string targetGroupId, IEnumerable<long> messageIds, IMovePrivateConversationStrategy movePrivateConversationStrategy)
		{
			this.sourceConversationId = sourceConversationId;
			this.targetGroupId = targetGroupId;
			this.messageIds = messageIds;
			this.movePrivateConversationStrategy = movePrivateConversationStrategy;
		}

		/// <summary>
		/// Always returns true. The strategy's async void method keeps running after Run returns,
		/// and its outcome never reaches this return value.
		/// </summary>
		public bool Run()
		{
			Logger.Verbose(
				"Beginning processing of moving of '{0}' messages from private conversation '{1}' to group '{2}' using strategy '{3}'.",
				this.messageIds.Count(),
				this.sourceConversationId,
				this.targetGroupId,
				movePrivateConversationStrategy);
			movePrivateConversationStrategy.MovePrivateConversationToGroup(this.sourceConversationId, this.targetGroupId, this.messageIds);
			return true;
		}
	}
}
