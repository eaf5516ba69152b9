using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class GroupAliasUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string GroupId { get; }
		[DataMember]
		public IEnumerable<AbstractGroupAliasUpdate> GroupAliasUpdates { get; }
		#endregion

		#region Constructors
		public GroupAliasUpdateResponse(string groupId, IEnumerable<AbstractGroupAliasUpdate> groupAliasUpdates)
		{
			// These null checks let ToString concatenate GroupId and call Any() on the updates
			// without guards. An empty string GroupId still passes.
			AssertionHelper.NotNull(groupId, "groupId");
			AssertionHelper.NotNull(groupAliasUpdates, "groupAliasUpdates");

			GroupId = groupId;
			GroupAliasUpdates = groupAliasUpdates;
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return "[Group Alias Update Response: " +
				"Group ID='" + GroupId + "', " +
				"Group Alias Updates='" + (GroupAliasUpdates.Any() ? string.Join(", ", GroupAliasUpdates) : "<none>") + "']";
		}
		#endregion
	}
}
