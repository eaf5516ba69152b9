using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
    /// <summary>
    /// Maps model alias states to the client contract and decides whether a move between two model
    /// states counts as a change worth reporting.
    /// </summary>
    internal interface IGroupAliasDeltaUtilities
    {
        /// <summary>
        /// Get the client group alias state from the model group alias state.
        /// </summary>
        /// <param name="groupAliasModelState">The state of the group alias at present.</param>
        /// <returns>The state of the group alias to be sent to the client as per the client contract.</returns>
        GroupAliasState GetGroupAliasState(GroupAliasModelState groupAliasModelState);

        /// <summary>
        /// Get if the group alias has changed.
        /// </summary>
        /// <param name="previousGroupAliasModelState">The state that the group alias was previously in.</param>
        /// <param name="nextGroupAliasModelState">The state that the group alias is now in.</param>
        /// <returns>True if the group alias has changed from the previous to the next.</returns>
        bool IsGroupAliasStateChange(GroupAliasModelState previousGroupAliasModelState, GroupAliasModelState nextGroupAliasModelState);
    }
}
