/*
 * Holds a group ID for one client request and passes the incoming request number to
 * BaseClientRequest. GroupId is get-only, so only the constructor can set it.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Request)]
	public sealed class ClearGroupAliasRequest : BaseClientRequest
	{
		#region Properties
		[DataMember]
		public string GroupId { get; }
		#endregion

		#region Constructors
		public ClearGroupAliasRequest(int incomingRequestId, string groupId) : base(incomingRequestId)
		{
			GroupId = groupId;
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return "[Clear Group Alias Request: " +
				"Group ID='" + (GroupId ?? "<none>") + "']";
		}
		#endregion
	}
}
