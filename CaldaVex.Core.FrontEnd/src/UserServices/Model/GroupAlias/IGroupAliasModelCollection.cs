namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias
{
    using System;
    using GroupParticipants;

    /// <summary>
    /// A collection of <see cref="IGroupAliasModel"/> instances.
    /// </summary>
    internal interface IGroupAliasModelCollection : IModelCollection<IGroupAliasModel>, IDisposable
    {
        /// <summary>
        /// Creates a group alias model for the specified group.
        /// </summary>
        /// <param name="groupId">The id of the group to track the participant alias for.</param>
        /// <param name="groupParticipantsModel">The group participant model to associate with the alias model.</param>
        /// <returns>The created group alias model.</returns>
        IGroupAliasModel AddGroup(string groupId, IGroupParticipantsModel groupParticipantsModel);

        /// <summary>
        /// Removes the model and stops tracking the alias for the given group.
        /// </summary>
        /// <param name="groupId">The id of the group to remove the group alias model for.</param>
        void RemoveGroup(string groupId);
    }
}
