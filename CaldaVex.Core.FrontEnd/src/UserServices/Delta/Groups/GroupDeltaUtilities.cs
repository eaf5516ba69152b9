using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    /// <summary>
    /// Utilities for the group delta.
    /// </summary>
    internal sealed class GroupDeltaUtilities : IGroupDeltaUtilities
    {
        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> of <see cref="GroupUpdateType"/>s for the given group properties.
        /// </summary>
        /// <param name="groupProperties">Group properties. Non-<c>null</c>.</param>
        /// <returns>Sequence of delta update types. Non-<c>null</c>.</returns>
        public IEnumerable<GroupUpdateType> GetGroupUpdateTypes(GroupProperties groupProperties)
        {
            // Several flags can be set at once; one type is yielded for each set flag, so the
            // sequence may be empty when no mapped flag is set.
            if (groupProperties.HasFlag(GroupProperties.AddIn))
            {
                //ADD IN
                yield return GroupUpdateType.AddInUpdate;
            }

            if (groupProperties.HasFlag(GroupProperties.Description))
            {
                //DESCRIPTION
                yield return GroupUpdateType.DescriptionUpdate;
            }

            if (groupProperties.HasFlag(GroupProperties.Domain))
            {
                //DOMAIN
                yield return GroupUpdateType.DomainUpdate;
            }

            // Presenter and auditorium together determine sendability, so a change to either one
            // maps to the same single update type.
            if (groupProperties.HasFlag(GroupProperties.IsPresenter) || groupProperties.HasFlag(GroupProperties.IsAuditorium))
            {
                //IS MESSAGE SENDABLE

                //implies a change to presenter and/or auditorium
                yield return GroupUpdateType.MessageSendableUpdate;
            }

            if (groupProperties.HasFlag(GroupProperties.IsFileUploadEnabled))
            {
                //IS FILE POSTABLE
                yield return GroupUpdateType.FilePostableUpdate;
            }

            if (groupProperties.HasFlag(GroupProperties.Name))
            {
                //NAME
                yield return GroupUpdateType.NameUpdate;
            }

            if (groupProperties.HasFlag(GroupProperties.Topic))
            {
                //TOPIC
                yield return GroupUpdateType.TopicUpdate;
            }

            if (groupProperties.HasFlag(GroupProperties.EnvironmentName))
            {
                //ENVIRONMENT NAME
                yield return GroupUpdateType.EnvironmentNameUpdate;
            }
        }

        /// <summary>
        /// Creates a <see cref="AbstractGroupUpdate"/> using the given group update type value.
        /// </summary>
        /// <param name="groupUpdateType">Group update type.</param>
        /// <param name="groupModel">Group model.</param>
        /// <returns>Update. Non-<c>null</c>.</returns>
        public AbstractGroupUpdate CreateGroupUpdate(GroupUpdateType groupUpdateType, IGroupModel groupModel)
        {
            AssertionHelper.NotNull(groupModel, "groupModel");

            switch (groupUpdateType)
            {
                case GroupUpdateType.AddInUpdate:
                    // Values are read from the model at the time of the call, so the update
                    // reflects the latest state rather than the change that queued it.
                    return new AddInUpdate(groupModel.AddIn);

                case GroupUpdateType.JoinedStateUpdate:
                    return new JoinedStateUpdate(GetJoinedState(groupModel.State));

                case GroupUpdateType.DescriptionUpdate:
                    return new DescriptionUpdate(groupModel.Description);

                case GroupUpdateType.DomainUpdate:
                    return new DomainUpdate(groupModel.Domain);

                case GroupUpdateType.FilePostableUpdate:
                    return new FilePostableUpdate(groupModel.IsFileUploadEnabled);

                case GroupUpdateType.MessageSendableUpdate:
                    // Sent as a derived value, not as separate presenter and auditorium values.
                    return new MessageSendableUpdate(ResolveMessageSendability(groupModel));

                case GroupUpdateType.NameUpdate:
                    return new NameUpdate(groupModel.Name);

                case GroupUpdateType.TopicUpdate:
                    return new TopicUpdate(groupModel.Topic);

                case GroupUpdateType.EnvironmentNameUpdate:
                    return new EnvironmentNameUpdate(groupModel.EnvironmentName);

                default:
                    // A type added to GroupUpdateType but not handled here makes Flush throw.
                    throw new ArgumentException(string.Format("Cannot create sendable group update for unrecognized sendable group update type '{0}'.", groupUpdateType));
            }
        }

        /// <summary>
        /// Gets whether the <see cref="JoinedState"/> of the group has changed on the basis of the transition between the given <see cref="GroupState"/>s.
        /// </summary>
        /// <param name="previousGroupState">Previous group state value.</param>
        /// <param name="newGroupState">New group state value.</param>
        /// <returns>Whether the <see cref="JoinedState"/> of the group has changed.</returns>
        public bool IsJoinedStateChange(GroupState previousGroupState, GroupState newGroupState)
        {
            // Compares mapped joined states, so Initial, Ended and Disposed, all Idle, never count
            // as a change between each other.
            return GetJoinedState(newGroupState) != GetJoinedState(previousGroupState);
        }

        /// <summary>
        /// Gets the <see cref="GroupUpdateType"/> from the given <see cref="AbstractGroupUpdate"/>.
        /// </summary>
        /// <param name="sendableGroupUpdate">Group update. Non-<c>null</c>.</param>
        /// <returns>Group update type.</returns>
        public GroupUpdateType GetUpdateTypeFromUpdate(AbstractGroupUpdate sendableGroupUpdate)
        {
            AssertionHelper.NotNull(sendableGroupUpdate, "sendableGroupUpdate");

            // This must stay the inverse of CreateGroupUpdate so that reverting a flushed update
            // re-marks the same type.
            if (sendableGroupUpdate is AddInUpdate)
            {
                return GroupUpdateType.AddInUpdate;
            }
            if (sendableGroupUpdate is DescriptionUpdate)
            {
                return GroupUpdateType.DescriptionUpdate;
            }
            if (sendableGroupUpdate is DomainUpdate)
            {
                return GroupUpdateType.DomainUpdate;
            }
            if (sendableGroupUpdate is FilePostableUpdate)
            {
                return GroupUpdateType.FilePostableUpdate;
            }
            if (sendableGroupUpdate is JoinedStateUpdate)
            {
                return GroupUpdateType.JoinedStateUpdate;
            }
            if (sendableGroupUpdate is MessageSendableUpdate)
            {
                return GroupUpdateType.MessageSendableUpdate;
            }
            if (sendableGroupUpdate is NameUpdate)
            {
                return GroupUpdateType.NameUpdate;
            }
            if (sendableGroupUpdate is TopicUpdate)
            {
                return GroupUpdateType.TopicUpdate;
            }
            if (sendableGroupUpdate is EnvironmentNameUpdate)
            {
                return GroupUpdateType.EnvironmentNameUpdate;
            }

            throw new ArgumentException(string.Format("Cannot get group update type for unrecognized update '{0}'.", sendableGroupUpdate), "sendableGroupUpdate");
        }

        /// <summary>
        /// Gets whether the properties of a group in the given <see cref="GroupState"/> should be flushed.
        /// </summary>
        /// <param name="groupState">Group state.</param>
        /// <returns>Whether the properties of a group in the given state should be flushed.</returns>
        public bool AreGroupPropertiesFlushableInGroupState(GroupState groupState)
        {
            // The flushability decision depends only on IsInternalGroupState of the group state.
            return !groupState.IsInternalGroupState();
        }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> of non-default <see cref="GroupUpdateType"/>s for the given <see cref="IGroupModel"/>.
        /// </summary>
        /// <param name="groupModel">Group model. Non-<c>null</c>.</param>
        /// <returns>Sequence of non-default update types. Non-<c>null</c>.</returns>
        public IEnumerable<GroupUpdateType> GetGroupUpdateTypesForNonDefaultProperties(IGroupModel groupModel)
        {
            AssertionHelper.NotNull(groupModel, "groupModel");

            // Reference properties count as non-default when non-null; an empty string still
            // counts as set.
            if (groupModel.AddIn != null)
            {
                yield return GroupUpdateType.AddInUpdate;
            }

            if (groupModel.Description != null)
            {
                yield return GroupUpdateType.DescriptionUpdate;
            }

            if (groupModel.Domain != null)
            {
                yield return GroupUpdateType.DomainUpdate;
            }

            // The boolean defaults are taken to be true, so only a false value is queued.
            if (!groupModel.IsFileUploadEnabled)
            {
                yield return GroupUpdateType.FilePostableUpdate;
            }

            if (groupModel.Name != null)
            {
                yield return GroupUpdateType.NameUpdate;
            }

            // Sendability defaults to true, so only a group where sending is blocked is queued.
            if (!ResolveMessageSendability(groupModel))
            {
                yield return GroupUpdateType.MessageSendableUpdate;
            }

            if (groupModel.Topic != null)
            {
                yield return GroupUpdateType.TopicUpdate;
            }

            if (groupModel.EnvironmentName != null)
            {
                yield return GroupUpdateType.EnvironmentNameUpdate;
            }
        }

        /// <summary>
        /// Resolves the message sendability state from the presenter and auditorium state of the <see cref="IGroupModel"/>.
        /// </summary>
        /// <param name="groupModel">Group model. Non-<c>null</c>.</param>
        /// <returns>Message sendability of the group.</returns>
        private static bool ResolveMessageSendability(IGroupModel groupModel)
        {
            AssertionHelper.NotNull(groupModel, "groupModel");

            // Messages are sendable unless the group is an auditorium and the user is not the
            // presenter. For example, IsAuditorium true with IsPresenter false gives false; every
            // other combination gives true.
            return !groupModel.IsAuditorium || groupModel.IsPresenter;
        }

        /// <summary>
        /// Gets the <see cref="JoinedState"/> corresponding to the given <see cref="GroupState"/>.
        /// </summary>
        /// <param name="groupState">Group state.</param>
        /// <returns>Joined state.</returns>
        private static JoinedState GetJoinedState(GroupState groupState)
        {
            switch (groupState)
            {
                case GroupState.Initial:
                    return JoinedState.Idle;
                case GroupState.Joining:
                    return JoinedState.Joining;
                case GroupState.Joined:
                    return JoinedState.Joined;
                case GroupState.Leaving:
                    return JoinedState.Leaving;
                case GroupState.Ended:
                    // Ended and Disposed report Idle like Initial, so leaving and never having
                    // joined look the same to the receiver.
                    return JoinedState.Idle;
                case GroupState.Disposed:
                    return JoinedState.Idle;
                default:
                    // A new GroupState value that is not listed here makes IsJoinedStateChange and
                    // the creation of joined-state updates throw.
                    throw new ArgumentException(string.Format("Cannot get joined state for unrecognized group state '{0}'.", groupState), "groupState");
            }
        }
    }
}
