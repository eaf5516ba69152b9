using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class CreateMultipartyChatRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string MultipartyChatId { get; }
		[DataMember]
		public string Subject { get; }
		[DataMember]
		public IEnumerable<string> UserIds { get; }
		#endregion

		#region Constructors
		public CreateMultipartyChatRequest(int incomingRequestId, string multipartyChatId, string subject, IEnumerable<string> userIds) : base(incomingRequestId)
		{
			MultipartyChatId = multipartyChatId;
			Subject = subject;
			// Only the caller's enumerable reference is stored, with no copy, and ToString
			// enumerates it again on every call.
			UserIds = userIds;
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return "[Create Multiparty Chat Request: " +
				"Multiparty Chat ID='" + (MultipartyChatId ?? "<none>") + "', " +
				"Subject='" + (Subject ?? "<none>") + "', " +
				"User IDs='" + (UserIds != null ? string.Join(", ", UserIds) : "<none>") + "']";
		}
		#endregion
	}
}
