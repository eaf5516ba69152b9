/*
 * Persistent response that pairs a group ID with a participants update. The constructor's
 * AssertionHelper checks require both to be non-null, and ToString formats them with
 * string.Format.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[Serializable]
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class GroupParticipantsUpdateResponse : IPersistentResponse
	{
		#region Properties
		[DataMember]
		public string GroupId { get; }
		[DataMember]
		public GroupParticipantsUpdate GroupParticipantsUpdate { get; }
		#endregion

		#region Constructors
		public GroupParticipantsUpdateResponse(string groupId, GroupParticipantsUpdate groupParticipantsUpdate)
		{
			// Only null is checked, so an empty GroupId is still stored. Both checks run before
			// either assignment.
			AssertionHelper.NotNull(groupId, "groupId");
			AssertionHelper.NotNull(groupParticipantsUpdate, "groupParticipantsUpdate");

			GroupId = groupId;
			GroupParticipantsUpdate = groupParticipantsUpdate;
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			// {0} takes GroupId and {1} takes the update's own ToString. For ID "g1" the text
			// starts [Group Participants Update Response: Group ID='g1'.
			return string.Format("[Group Participants Update Response: " +
			                    "Group ID='{0}', " +
			                    "Group Participants Update='{1}']", GroupId, GroupParticipantsUpdate);
		}
		#endregion
	}
}
