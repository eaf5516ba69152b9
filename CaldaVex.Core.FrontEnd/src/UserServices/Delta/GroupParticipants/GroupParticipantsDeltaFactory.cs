/*
 * Creates a new GroupParticipantsDelta for the given participants model on each call, asserting
 * first that the model is non-null.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants
{
	internal sealed class GroupParticipantsDeltaFactory : IGroupParticipantsDeltaFactory
	{
		public IGroupParticipantsDelta CreateGroupParticipantsDelta(IGroupParticipantsModel groupParticipantsModel)
		{
			AssertionHelper.NotNull(groupParticipantsModel, "groupParticipantsModel");

			return new GroupParticipantsDelta(groupParticipantsModel);
		}
	}
}
