/*
 * Holds one multiparty chat ID for a client request and passes the request number to
 * BaseClientRequest. The get-only ID can only be set in the constructor.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class JoinMultipartyChatRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string MultipartyChatId { get; }
		#endregion

		#region Constructors
		public JoinMultipartyChatRequest(int incomingRequestId, string multipartyChatId) : base(incomingRequestId)
		{
			MultipartyChatId = multipartyChatId;
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return "[Join Multiparty Chat Request: " +
				"Multiparty Chat ID='" + (MultipartyChatId ?? "<none>") + "']";
		}
		#endregion
	}
}
