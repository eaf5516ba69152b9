namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias
{
    using GroupParticipants;

    /// <summary>
    /// A factory for producing <see cref="IGroupAliasModel"/> instances.
    /// </summary>
    internal interface IGroupAliasModelFactory
    {
        /// <summary>
        /// Create a <see cref="IGroupAliasModel"/>.
        /// </summary>
        /// <param name="groupParticipantsModel">The group's participant model.</param>
        /// <returns>A model that maintains the user's own alias for the group.</returns>
        IGroupAliasModel CreateAliasModel(IGroupParticipantsModel groupParticipantsModel);
    }
}
