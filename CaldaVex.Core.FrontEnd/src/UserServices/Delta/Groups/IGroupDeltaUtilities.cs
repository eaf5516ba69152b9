using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    /// <summary>
    /// Helpers that convert between group model properties, update types and client updates. They
    /// decide which properties may be flushed in a given group state.
    /// </summary>
    internal interface IGroupDeltaUtilities
    {
        /// <summary>
        /// Get a list of <see cref="GroupUpdateType"/> based on which group properties are flushable.
        /// </summary>
        /// <param name="groupProperties">The collection of non-flushable group properties.</param>
        /// <returns>
        /// The collection of <see cref="GroupUpdateType"/> representing flushable group update types,
        /// or an empty collection if none are to be included.
        /// </returns>
        IEnumerable<GroupUpdateType> GetGroupUpdateTypes(GroupProperties groupProperties);

        /// <summary>
        /// Create an <see cref="Protocol.Model.Groups.AbstractGroupUpdate"/> for the <see cref="GroupUpdateType"/> and given <see cref="IGroupModel"/>.
        /// </summary>
        /// <param name="groupUpdateType">The update type we are creating a model for</param>
        /// <param name="groupModel">The model we are adding to the update</param>
        /// <returns>The <see cref="Protocol.Model.Groups.AbstractGroupUpdate"/> for the given update type</returns>
        Protocol.Model.Groups.AbstractGroupUpdate CreateGroupUpdate(GroupUpdateType groupUpdateType, IGroupModel groupModel);

        /// <summary>
        /// Inverse of CreateGroupUpdate, used when reverting an update back to its type.
        /// </summary>
        GroupUpdateType GetUpdateTypeFromUpdate(Protocol.Model.Groups.AbstractGroupUpdate sendableGroupUpdate);
        /// <summary>
        /// Decides whether group properties may be sent at all while the group is in this state.
        /// </summary>
        bool AreGroupPropertiesFlushableInGroupState(GroupState groupState);

        /// <summary>
        /// Verify if a group has changed its state from not Joined to Joined or from Joined to not Joined.
        /// </summary>
        /// <param name="previousGroupState">The group state before the change happened</param>
        /// <param name="newGroupState">The group state after the change happened</param>
        /// <returns>True if the group <see cref="GroupState"/> has changed from passive to non-passive and vice versa.</returns>
        bool IsJoinedStateChange(GroupState previousGroupState, GroupState newGroupState);

        /// <summary>
        /// Get a list of the <see cref="GroupUpdateType"/>'s that have non-default <see cref="GroupProperties"/> in the state provided .
        /// </summary>
        /// <param name="groupModel">
        /// The <see cref="IGroupModel"/> used to determine which <see cref="GroupUpdateType"/>'s have non-default <see cref="GroupProperties"/>.
        /// </param>
        /// <returns>
        /// The list of <see cref="GroupUpdateType"/> representing non-default <see cref="GroupProperties"/>, or an empty collection if not found.
        /// </returns>
        IEnumerable<GroupUpdateType> GetGroupUpdateTypesForNonDefaultProperties(IGroupModel groupModel);
    }
}
