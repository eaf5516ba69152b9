using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Event data for the receipt of a message in a group.
	/// </summary>
	internal sealed class ReceivedMessageEventData
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="ReceivedMessageEventData"/> class.
		/// </summary>
		/// <param name="groupId">ID of the group in which the message was received.</param>
		/// <param name="message">Message data.</param>
		/// <param name="rawContent">The raw content of the message.</param>
		public ReceivedMessageEventData(string groupId, IMessage message, string rawContent)
		{
			// All three values are required; rawContent is compared exactly against outbound
			// content when a send is confirmed.
			AssertionHelper.NotNull(groupId, "groupId");
			AssertionHelper.NotNull(message, "message");
			AssertionHelper.NotNull(rawContent, "rawContent");

			GroupId = groupId;
			Message = message;
			RawContent = rawContent;
		}

		/// <summary>
		/// Gets the ID of the group the message was received in.
		/// </summary>
		public string GroupId { get; }

		/// <summary>
		/// Gets the received message.
		/// </summary>
		public IMessage Message { get; }

		/// <summary>
		/// Gets the raw content of the received message.
		/// </summary>
		public string RawContent { get; }
	}
}
