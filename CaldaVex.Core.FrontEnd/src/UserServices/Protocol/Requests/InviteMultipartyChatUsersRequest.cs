/*
 * Holds a multiparty chat ID and a list of user IDs for one client request. Both are stored as
 * passed, without a copy, and ToString prints them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class InviteMultipartyChatUsersRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string MultipartyChatId { get; }
		[DataMember]
		public IEnumerable<string> UserIds { get; }
		#endregion

		#region Constructors
		public InviteMultipartyChatUsersRequest(int incomingRequestId, string multipartyChatId, IEnumerable<string> userIds) : base(incomingRequestId)
		{
			MultipartyChatId = multipartyChatId;
			UserIds = userIds;
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return "[Invite Multiparty Chat Users Request: " +
				"Multiparty Chat ID='" + (MultipartyChatId ?? "<none>") + "', " +
				"User IDs='" + (UserIds != null ? string.Join(", ", UserIds) : "<none>") + "']";
		}
		#endregion
	}
}
