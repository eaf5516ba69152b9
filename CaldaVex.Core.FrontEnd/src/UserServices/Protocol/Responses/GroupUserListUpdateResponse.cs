/*
 * Persistent response that pairs a group ID with a group user list update. Both are stored without
 * validation in get-only properties.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class GroupUserListUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string GroupId { get; }
		[DataMember]
		public GroupUserListUpdate GroupUserListUpdate { get; }
		#endregion

		#region Constructors
		public GroupUserListUpdateResponse(string groupId, GroupUserListUpdate groupUserListUpdate)
		{
			GroupId = groupId;
			// A null value for either argument is accepted and kept as is.
			GroupUserListUpdate = groupUserListUpdate;
		}
		#endregion
	}
}
