/*
 * Holds one conversation ID for a client request. The constructor checks the argument before
 * storing it.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class NotifyComposingRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string ConversationId { get; }
		#endregion

		#region Constructors
		public NotifyComposingRequest(int incomingRequestId, string conversationId) : base(incomingRequestId)
		{
			// conversationId goes through AssertionHelper.NotNullOrEmpty before assignment. The
			// get-only property keeps that value for the object's lifetime.
			AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

			ConversationId = conversationId;
		}
		#endregion
	}
}
