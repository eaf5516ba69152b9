/*
 * Holds a call ID and an optional termination reason for one client request; the request number
 * goes to BaseClientRequest. Both values are stored unchecked.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class EndVoiceCallRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string CallId { get; }
		/// <summary>
		/// The reason is nullable, so a request may carry no reason. The constructor stores null as
		/// given.
		/// </summary>
		[DataMember]
		public CallTerminationReason? TerminationReason { get; }
		#endregion

		#region Constructors
		public EndVoiceCallRequest(int incomingRequestId, string callId, CallTerminationReason? terminationReason) : base(incomingRequestId)
		{
			CallId = callId;
			TerminationReason = terminationReason;
		}
		#endregion
	}
}
