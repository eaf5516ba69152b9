/*
 * Holds a voice call ID for one client request and passes the request number to BaseClientRequest.
 * The ID is stored unchecked.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class RejectVoiceCallRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string CallId { get; }
		#endregion

		#region Constructors
		public RejectVoiceCallRequest(int incomingRequestId, string callId) : base(incomingRequestId)
		{
			CallId = callId;
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return "[Reject Voice Call Request: Call ID='" + (CallId ?? "<none>") + "']";
		}
		#endregion
	}
}
