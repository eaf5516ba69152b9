/*
 * Maps the detailed group alias model states onto the coarser publishing states and decides
 * whether a model transition changes that coarser state. Because the check compares mapped values,
 * a move from Initial to Initializing counts as no change, since both map to Unpublishable, while
 * Publishing to Published does count. Any model state outside the switch throws ArgumentException,
 * including when called through IsGroupAliasStateChange.
 */
using System;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
    internal sealed class GroupAliasDeltaUtilities
        : IGroupAliasDeltaUtilities
    {
        /// <summary>
        /// Both states are mapped before comparing, so transitions inside the same coarse state
        /// report false.
        /// </summary>
        public bool IsGroupAliasStateChange(GroupAliasModelState previousGroupAliasModelState,
            GroupAliasModelState nextGroupAliasModelState)
        {
            var  groupAliasStateBefore = GetGroupAliasState(previousGroupAliasModelState);
            var  groupAliasStateAfter = GetGroupAliasState(nextGroupAliasModelState);
            return groupAliasStateBefore != groupAliasStateAfter;
        }

        public GroupAliasState GetGroupAliasState(GroupAliasModelState groupAliasModelState)
        {
            switch (groupAliasModelState)
            {
                // These four model states mean the alias cannot be published yet or any longer, so
                // they share one value.
                case GroupAliasModelState.Initial:
                case GroupAliasModelState.Disabled:
                case GroupAliasModelState.Initializing:
                case GroupAliasModelState.Disposed:
                    return GroupAliasState.Unpublishable;
                case GroupAliasModelState.Publishing:
                    return GroupAliasState.Publishing;
                case GroupAliasModelState.Published:
                    return GroupAliasState.Published;
                case GroupAliasModelState.Unpublishing:
                    return GroupAliasState.Unpublishing;
                case GroupAliasModelState.NotPublished:
                    return GroupAliasState.NotPublished;
                // An unlisted enum value throws here rather than being guessed, so adding a model
                // state means adding a case.
                default:
                    throw new ArgumentException(
                        string.Format(
                            "Cannot determine group alias state for unrecognized group alias model state '{0}'.",
                            groupAliasModelState));
            }
        }
    }
}
