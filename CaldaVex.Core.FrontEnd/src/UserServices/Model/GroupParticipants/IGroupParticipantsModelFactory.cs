namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    /// <summary>
    /// A factory for producing <see cref="IGroupParticipantsModel"/> instances.
    /// </summary>
    internal interface IGroupParticipantsModelFactory
    {
        /// <summary>
        /// Create a <see cref="IGroupParticipantsModel"/>.
        /// <param name="groupId">The id of the group that the participants exist for.</param>
        /// <returns>A model that maintains the participants of a group.</returns>
        IGroupParticipantsModel CreateParticipantsModel(string groupId);
    }
}
