/*
 * Groups the counters kept for conversations among multiple parties behind settable ICounter
 * properties. Every property starts as the same shared empty counter, so code can use any of them
 * without a null check before real counters are assigned. Each property can be replaced on its own
 * later.
 */
using CaldaVex.Core.Common.Monitoring;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
	/// <summary>
	/// Performance counter bundle encapsulating all the performance counters for conversations among multiple parties.
	/// </summary>
	internal sealed class MultipartyPerformanceCounterBundle
	{
		#region Constructors

		/// <summary>
		/// Assigning all fifteen properties here means none is null after construction. A caller
		/// that replaces one counter leaves the rest on the default.
		/// </summary>
		public MultipartyPerformanceCounterBundle()
		{
			this.MultipartyConversationsCounter = DefaultCounter;
			this.MultipartyMessagesReceivedCounter = DefaultCounter;
			this.MultipartyMessagesSentCounter = DefaultCounter;
			this.MultipartyJoinsCounter = DefaultCounter;
			this.MultipartyLeavesCounter = DefaultCounter;
			this.RemoteMultipartyJoinsCounter = DefaultCounter;
			this.RemoteMultipartyLeavesCounter = DefaultCounter;
			// Local and remote composing state changes are tracked by separate counters.
			// Escalations are split the same way further down.
			this.LocalMultipartyComposingStateChangesCounter = DefaultCounter;
			this.RemoteMultipartyComposingStateChangesCounter = DefaultCounter;
			this.MultipartyInvitationsSentCounter = DefaultCounter;
			this.MultipartyCreationsCounter = DefaultCounter;
			this.LocalMultipartyEscalationsCounter = DefaultCounter;
			this.RemoteMultipartyEscalationsCounter = DefaultCounter;
			this.MultipartyInvitationsReceivedCounter = DefaultCounter;
			this.MultipartyInvitationJoinsCounter = DefaultCounter;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Public setters let live counters be swapped in after construction, one property at a
		/// time.
		/// </summary>
		public ICounter MultipartyConversationsCounter { get; set; }
		public ICounter MultipartyMessagesReceivedCounter { get; set; }
		public ICounter MultipartyMessagesSentCounter { get; set; }
		public ICounter MultipartyJoinsCounter { get; set; }
		public ICounter MultipartyLeavesCounter { get; set; }
		public ICounter RemoteMultipartyJoinsCounter { get; set; }
		public ICounter RemoteMultipartyLeavesCounter { get; set; }
		public ICounter LocalMultipartyComposingStateChangesCounter { get; set; }
		public ICounter RemoteMultipartyComposingStateChangesCounter { get; set; }
		public ICounter MultipartyInvitationsSentCounter { get; set; }
		public ICounter MultipartyCreationsCounter { get; set; }
		public ICounter LocalMultipartyEscalationsCounter { get; set; }
		public ICounter RemoteMultipartyEscalationsCounter { get; set; }
		public ICounter MultipartyInvitationsReceivedCounter { get; set; }
		public ICounter MultipartyInvitationJoinsCounter { get; set; }

		#endregion

		#region Fields

		/// <summary>
		/// One static instance, taken from EmptyCounter.Counter, is shared by every bundle and
		/// every property.
		/// </summary>
		private static readonly ICounter DefaultCounter = EmptyCounter.Counter;

		#endregion
	}
}
