using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants
{
    /// <summary>
    /// Creates participant deltas for groups.
    /// </summary>
    internal interface IGroupParticipantsDeltaFactory
    {
        /// <summary>
        /// Builds a group participants delta from a group participants model; the caller
        /// disposes it.
        /// </summary>
        IGroupParticipantsDelta CreateGroupParticipantsDelta(IGroupParticipantsModel groupParticipantsModel);
    }

}
