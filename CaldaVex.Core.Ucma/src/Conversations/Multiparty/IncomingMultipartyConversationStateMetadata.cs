using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
	/// <summary>
	/// Data bearer class for multiparty conversation state metadata that's only known for incoming conversations.
	/// </summary>
	internal sealed class IncomingMultipartyConversationStateMetadata
	{
		#region Constructors

		/// <summary>
		/// Creates a new <see cref="IncomingMultipartyConversationStateMetadata"/> instance.
		/// </summary>
		/// <param name="activeModalities">The currently active modalities as reported by the <c>active-modalities</c> element</param>
		public IncomingMultipartyConversationStateMetadata(SupportedChatModalities activeModalities)
		{
			// Stored as given; no check is made on which modalities are combined.
			this.ActiveModalities = activeModalities;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the current active modalities in the conversation.
		/// </summary>
		public SupportedChatModalities ActiveModalities { get; }

		#endregion
	}
}
