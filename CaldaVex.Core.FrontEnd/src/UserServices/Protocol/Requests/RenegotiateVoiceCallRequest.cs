/*
 * Holds a call ID and an Sdp string for one client request. Both are stored unchecked in get-only
 * properties that only the constructor sets.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class RenegotiateVoiceCallRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string CallId { get; }
		[DataMember]
		public string Sdp { get; }
		#endregion

		#region Constructors
		public RenegotiateVoiceCallRequest(int incomingRequestId, string callId, string sdp) : base(incomingRequestId)
		{
			CallId = callId;
			// Sdp is kept as an opaque string; nothing here parses it.
			Sdp = sdp;
		}
		#endregion
	}
}
