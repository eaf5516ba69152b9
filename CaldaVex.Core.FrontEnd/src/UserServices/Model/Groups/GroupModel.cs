/*
 * Keeps the client-side view of one group: its join lifecycle, the properties carried in group
 * metadata, and the hand-offs to the participant, message and alias models for the same group.
 * Join and Leave move a per-instance state machine to Joining or Leaving, then start an unawaited
 * async call on the connector whose completion or caught failure picks the next state. Connector
 * events are shared by all groups, so each handler first filters by group ID. Metadata from the
 * join result and from later property notifications goes through one parser that sets properties
 * and reports which ones it set. Every state change is logged and re-raised as StateChanged, while
 * property changes made after joining are raised as PropertiesChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    /// <summary>
    /// Each instance subscribes to connector events in its constructor and keeps them until
    /// Dispose, so a model must be disposed for the connector to stop calling into it.
    /// </summary>
    internal sealed class GroupModel : IGroupModel
    {
        /// <summary>
        /// Built once in the static constructor and shared, so every instance follows the same
        /// transition table while holding its own state machine.
        /// </summary>
        private static readonly StateMachineFactory<GroupState> StateMachineFactory;

        /// <summary>
        /// The name passed here is only a starting value that a NameMetadata entry in the join
        /// result or a later update replaces. Null or empty IDs and null collaborators are rejected
        /// before any event is subscribed.
        /// </summary>
        public GroupModel(string groupId,
                          string lastKnownGroupName,
                          IConnector connector,
                          IGroupParticipantsModel groupParticipantsModel,
                          IConversationMessagesModel conversationMessagesModel,
                          IGroupAliasModel groupAliasModel)
        {
            AssertionHelper.NotNullOrEmpty(groupId, "groupId");
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(groupParticipantsModel, "groupParticipantsModel");
            AssertionHelper.NotNull(conversationMessagesModel, "conversationMessagesModel");
            AssertionHelper.NotNull(groupAliasModel, "groupAliasModel");

            Id = groupId;
            Name = lastKnownGroupName;

            this.connector = connector;
            this.groupParticipantsModel = groupParticipantsModel;
            this.conversationMessagesModel = conversationMessagesModel;
            this.groupAliasModel = groupAliasModel;

            // The new machine starts in Initial, and hooking StateChanged here means every later
            // transition is logged and forwarded by OnStateChanged.
            stateMachine = StateMachineFactory.CreateStateMachine();
            stateMachine.StateChanged += OnStateChanged;

            // These events fire for every group the connector serves, which is why both handlers
            // compare the event's group ID with Id before acting.
            this.connector.GroupSessionKicked += OnGroupSessionKicked;
            this.connector.GroupPropertiesChanged += OnGroupPropertiesChanged;
        }

        /// <summary>
        /// Raised from OnStateChanged after logging, with the state machine's own event arguments.
        /// </summary>
        public event EventHandler<StateChangedEventArgs<GroupState>> StateChanged;
        /// <summary>
        /// Raised with flags naming the properties set, from UpdateIsPresenter and from connector
        /// updates while Joined; a successful join raises only StateChanged, not this event.
        /// </summary>
        public event EventHandler<GroupPropertiesChangedEventArgs> PropertiesChanged;

        public string Id { get; }

        public string Domain { get; private set; }

        public string AddIn { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Read straight from the state machine, so it reflects transitions made on the async join
        /// and leave paths as soon as they happen.
        /// </summary>
        public GroupState State
        {
            get
            {
                return stateMachine.State;
            }
        }

        public bool IsAuditorium { get; private set; }

        public string Name { get; private set; }

        public bool IsPresenter { get; private set; }

        public string Topic { get; private set; }

        public bool IsFileUploadEnabled { get; private set; }

        public string EnvironmentName { get; private set; }

        /// <summary>
        /// Each state the table lists, other than Disposed, may move to Disposed, so the first call
        /// succeeds from any of them and only then removes the handlers; if the transition fails
        /// the method returns without touching the subscriptions.
        /// </summary>
        public void Dispose()
        {
            if (stateMachine.Transition(GroupState.Disposed) == false)
            {
                return;
            }

            stateMachine.StateChanged -= OnStateChanged;
            connector.GroupSessionKicked -= OnGroupSessionKicked;
            connector.GroupPropertiesChanged -= OnGroupPropertiesChanged;
        }

        /// <summary>
        /// Sets presenter status outside the metadata path; it checks for disposal but not whether
        /// the group is joined.
        /// </summary>
        public void UpdateIsPresenter(bool isPresenter)
        {
            AssertNotDisposed("update presenter state");

            // Setting the value it already has raises nothing, so listeners see one event per
            // actual change.
            if (IsPresenter == isPresenter)
            {
                Logger.Verbose("Ignoring updating presenter state for group '{0}' as the presenter state is already '{1}'.",
                               Id,
                               isPresenter);

                return;
            }

            IsPresenter = isPresenter;

            Logger.Verbose("Notifying of change of presenter state for group '{0}' to new state '{1}'.",
                           Id,
                           isPresenter);

            EventUtilities.SafeRaise(this,
                                     ref PropertiesChanged,
                                     new GroupPropertiesChangedEventArgs(GroupProperties.IsPresenter));
        }

        /// <summary>
        /// Only Initial may move to Joining, so a second Join, or one after the group has ended,
        /// throws InvalidModelStateException; a disposed model throws ObjectDisposedException
        /// first. The method returns as soon as the async join has started.
        /// </summary>
        public void Join()
        {
            AssertNotDisposed("join group");

            if (stateMachine.Transition(GroupState.Joining) == false)
            {
                throw new InvalidModelStateException(string.Format("Cannot join group '{0}' as the current state is '{1}'.", Id, stateMachine.State));
            }

            // Not awaited: the outcome arrives later as a StateChanged event to Joined or Ended.
            DoJoin();
        }

        /// <summary>
        /// Only Joined may move to Leaving, so leaving while joining, while already leaving, or
        /// after the group ended throws InvalidModelStateException.
        /// </summary>
        public void Leave()
        {
            AssertNotDisposed("leave group");

            if (stateMachine.Transition(GroupState.Leaving) == false)
            {
                throw new InvalidModelStateException(string.Format("Cannot leave group '{0}' as the current state is '{1}'.", Id, stateMachine.State));
            }

            DoLeave();
        }

        /// <summary>
        /// Callers learn the result only through StateChanged. On success the state moves from
        /// Leaving to Ended; on any of the caught failures control falls through to the reset below
        /// and the state returns to Joined, so the group stays usable.
        /// </summary>
        private async void DoLeave()
        {
            try
            {
                await connector.LeaveGroupAsync(Id);

                Logger.Verbose("Handling completion of leave of group '{0}' by setting state as ended.", Id);

                // The state may have moved while the call was in flight, for example a kick that
                // already set Ended or a Dispose, so a failed transition is only logged.
                if (stateMachine.Transition(GroupState.Ended) == false)
                {
                    Logger.Verbose("Handling failure to declare group state as ended for group '{0}' by taking no action. The state is now '{1}'.", Id, State);
                }

                return;
            }
            catch (GroupLeaveException e)
            {
                Logger.Error("Failed to leave group '{0}'. See the exception for details. The group state will be reset as joined.", e, Id);
            }
            catch (ArgumentException e)
            {
                Logger.Error("Failed to leave group '{0}' because an argument was invalid. See the exception for details. The group state will be reset as joined.", e, Id);
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to leave group '{0}' because the operation is not supported. See the exception for details. The group state will be reset as joined.", e, Id);
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("Failed to leave group '{0}'. See the exception for details. The group state will be reset as joined.", e, Id);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to leave group '{0}'. See the exception for details. The group state will be reset as joined.", e, Id);
            }

            // Reached only through one of the catches. Leaving to Joined is in the table, but if a
            // kick or Dispose changed the state during the call the transition fails and is only
            // logged.
            if (stateMachine.Transition(GroupState.Joined) == false)
            {
                Logger.Verbose("Handling failure to reset group state to joined for group '{0}' by taking no action. The state is now '{1}'.", Id, State);
            }

        }

        /// <summary>
        /// Completes the join started by Join. On success it moves Joining to Joined, then seeds
        /// the participant and alias models and tells the message model whether history may load.
        /// On a caught failure it moves to Ended, which only permits Disposed afterwards, so
        /// retrying means the collection replacing this model.
        /// </summary>
        private async void DoJoin()
        {
            JoinGroupResult joinGroupResult;
            IEnumerable<GroupParticipant> groupParticipants;
            try
            {
                joinGroupResult = await connector.JoinGroupAsync(Id);

                IEnumerable<IGroupMetadata> groupMetadata = joinGroupResult.Metadata;
                groupParticipants = joinGroupResult.GroupParticipants;

                Logger.Verbose("Handling completion of join of group '{0}' by setting state as joined and populating '{1}' users and metadata '{2}'.",
                               Id,
                               groupParticipants.Count(),
                               string.Join(", ", groupMetadata));

                // Stays null when the metadata has no ChatHistoryMetadata entry; it is assigned
                // inside the transition callback so the value can be read after Transition
                // returns.
                bool? newChatHistoryEnabledState = null;

                // The metadata is applied in the callback given with the Joined transition, and
                // the property flags it reports are dropped because the join raises only
                // StateChanged. If the state has left Joining, for example after a kick or
                // Dispose, the transition fails and none of the initialization below runs.
                if (stateMachine.Transition(GroupState.Joined, () =>
                                                               {
                                                                   GroupMetadataUpdateResult groupMetadataUpdateResult =
                                                                       UpdatePropertiesFromMetadata(groupMetadata);

                                                                   newChatHistoryEnabledState =
                                                                       groupMetadataUpdateResult
                                                                           .NewChatHistoryEnabledState;
                                                               }))
                {
                    // Only user IDs are passed, and the participant model is seeded here once the
                    // state is Joined.
                    groupParticipantsModel.InitializeParticipants(groupParticipants
                                                                      .Select(groupParticipant =>
                                                                              groupParticipant.UserId)
                                                                      .ToList());

                    // A null discovery task means the join result carried no alias data; either
                    // branch initializes the alias model, so it is set up one way or the other on
                    // every successful join.
                    if (joinGroupResult.GroupAliasesDiscoveryTask != null)
                    {
                        Logger.Verbose("Initializing group alias model for joined group '{0}' as group join result contains group alias data.",
                                       Id,
                                       groupParticipants.Count(),
                                       string.Join(", ", groupMetadata));

                        groupAliasModel.Initialize(joinGroupResult.GroupAliasesDiscoveryTask);
                    }
                    else
                    {
                        Logger.Verbose("Ignore initializing group alias model for joined group '{0}' as group join result contains no group alias data.",
                                       Id,
                                       groupParticipants.Count(),
                                       string.Join(", ", groupMetadata));

                        groupAliasModel.InitializeAsDisabled();
                    }

                    // Only an explicit true enables history; a missing entry and false both
                    // disable it, unlike the later update path where a missing entry leaves
                    // history untouched.
                    if (newChatHistoryEnabledState != null && newChatHistoryEnabledState == true)
                    {
                        Logger.Verbose("Notifying that chat history state is now loadable in group '{0}' as the group metadata received in the join group result declares history as enabled.", Id);
                        conversationMessagesModel.NotifyChatHistoryLoadable();
                    }
                    else
                    {
                        Logger.Verbose("Notifying that chat history state is now disabled in group '{0}' as {1}.",
                                       Id,
                                       newChatHistoryEnabledState == null ? "no chat history metadata was received in the group join result" : "the group metadata received in the join group result declares history as disabled");

                        conversationMessagesModel.NotifyChatHistoryDisabled();
                    }
                }
                else
                {
                    Logger.Verbose("Handling failure to declare group state as joined for group '{0}' by taking no action. The state is now '{1}'.", Id, State);
                }

                return;
            }
            catch (ArgumentException e)
            {
                Logger.Error("Failed to join group '{0}' because an argument was invalid. See the exception for details. The group state will be declared as ended.", e, Id);
            }
            catch (GroupJoinException e)
            {
                // Known reasons add a clause to the log; any other reason leaves the clause empty
                // and the message reads without it.
                GroupOperationFailureReason failureReason = e.FailureReason;
                string failureReasonExceptionClause = string.Empty;

                switch (failureReason)
                {
                    case GroupOperationFailureReason.UserUnauthorizedOrGroupDoesNotExist:
                        failureReasonExceptionClause = " because the group does not exist or the local user is not authorized.";
                        break;
                    case GroupOperationFailureReason.GroupDisabled:
                        failureReasonExceptionClause = " because the group is disabled.";
                        break;
                    case GroupOperationFailureReason.GroupDoesNotExist:
                        failureReasonExceptionClause = " because the group does not exist.";
                        break;
                    case GroupOperationFailureReason.NotAuthorized:
                        failureReasonExceptionClause = " because the user is not authorised.";
                        break;
                }

                Logger.Error("Failed to join group '{0}'{1}. See the exception for details. The group state will be declared as ended.", e, Id, failureReasonExceptionClause);
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to join group '{0}' because the operation was not supported by the underlying connector. See the exception for details. The group state will be declared as ended.", e, Id);
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("Failed to join group '{0}' because the underlying connector has been disposed. The group state will be declared as ended.", e, Id);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to join group '{0}' because the operation was invalid. See the exception for details. The group state will be declared as ended.", e, Id);
            }

            // Every caught join failure lands here. Joining to Ended is in the table, but after a
            // Dispose the transition fails and is only logged.
            if (stateMachine.Transition(GroupState.Ended) == false)
            {
                Logger.Verbose("Handling failure to declare group state as ended for group '{0}' by taking no action. The state is now '{1}'.", Id, State);
            }
        }

        private void OnStateChanged(object sender, StateChangedEventArgs<GroupState> stateChangedEventArgs)
        {
            GroupState previousState = stateChangedEventArgs.PreviousState;
            GroupState newState = stateChangedEventArgs.NewState;

            if (newState == GroupState.Joined)
            {
                Logger.Info("Group state for '{0}' has changed from '{1}' to '{2}'. The properties have been initialized as Name='{3}', Topic Length='{4}', Description Length='{5}', Is Auditorium='{6}', Is Presenter='{7}', Domain='{8}', Add-In='{9}', File Upload='{10}'. The state change will be propagated.",
                            Id,
                            previousState,
                            newState,
                            Name ?? "<none>",
                            Topic?.Length.ToString() ?? "<none>",
                            Description?.Length.ToString() ?? "<none>",
                            IsAuditorium,
                            IsPresenter,
                            Domain,
                            AddIn ?? "<none>",
                            IsFileUploadEnabled);
            }
            else
            {
                Logger.Info("Group state for '{0}' has changed from '{1}' to '{2}'. The state change will be propagated.",
                            Id,
                            previousState,
                            newState);
            }

            // Re-raises the state machine's arguments unchanged, so listeners see the same
            // previous and new states that were logged.
            EventUtilities.SafeRaise(this, ref StateChanged, stateChangedEventArgs);
        }

        /// <summary>
        /// Walks the metadata once, in order, setting the matching property for each known entry
        /// type and OR-ing its flag into the result; unknown types are skipped, and a later entry
        /// of the same type overwrites an earlier one. Each matched entry sets its flag even when
        /// the value is unchanged, so a flag means the property was set. Chat history sets neither
        /// a property nor a flag and comes back as a separate nullable value.
        /// </summary>
        private GroupMetadataUpdateResult UpdatePropertiesFromMetadata(IEnumerable<IGroupMetadata> groupMetadata)
        {
            AssertionHelper.NotNull(groupMetadata, "groupMetadata");

            // Empty input returns None with a null history state.
            GroupProperties groupPropertiesChangedFlags = GroupProperties.None;
            bool? newChatHistoryEnabledState = null;

            foreach (IGroupMetadata groupMetadataEntry in groupMetadata)
            {
                if (groupMetadataEntry is NameMetadata nameMetadata)
                {
                    Name = nameMetadata.Name;
                    groupPropertiesChangedFlags |= GroupProperties.Name;
                }
                else if (groupMetadataEntry is TopicMetadata topicMetadata)
                {
                    Topic = topicMetadata.Topic;
                    groupPropertiesChangedFlags |= GroupProperties.Topic;
                }
                else if (groupMetadataEntry is DescriptionMetadata descriptionMetadata)
                {
                    Description = descriptionMetadata.Description;
                    groupPropertiesChangedFlags |= GroupProperties.Description;
                }
                else if (groupMetadataEntry is GroupModeMetadata groupModeMetadata)
                {
                    IsAuditorium = groupModeMetadata.IsAuditorium;
                    // Presenter status is cleared when the group is not an auditorium and kept
                    // otherwise: with IsPresenter true, an entry with IsAuditorium false leaves it
                    // false. Only the IsAuditorium flag is added, even when IsPresenter changes.
                    IsPresenter = IsPresenter && IsAuditorium;

                    groupPropertiesChangedFlags |= GroupProperties.IsAuditorium;
                }
                else if (groupMetadataEntry is CanSendMessageMetadata canSendMessageMetadata)
                {
                    // Overwrites whatever a mode entry decided, so the later entry in a batch
                    // wins: CanSendMessage true after a non-auditorium mode entry leaves
                    // IsPresenter true.
                    IsPresenter = canSendMessageMetadata.CanSendMessage;

                    groupPropertiesChangedFlags |= GroupProperties.IsPresenter;
                }
                else if (groupMetadataEntry is DomainMetadata domainMetadata)
                {
                    Domain = domainMetadata.Domain;

                    groupPropertiesChangedFlags |= GroupProperties.Domain;
                }
                else if (groupMetadataEntry is AddInMetadata addInMetadata)
                {
                    AddIn = addInMetadata.Url;

                    groupPropertiesChangedFlags |= GroupProperties.AddIn;
                }
                else if (groupMetadataEntry is ChatHistoryMetadata chatHistoryMetadata)
                {
                    // No flag is added, so a batch holding only this entry returns None.
                    newChatHistoryEnabledState = chatHistoryMetadata.IsEnabled;
                }
                else if (groupMetadataEntry is FileUploadMetadata fileUploadMetadata)
                {
                    IsFileUploadEnabled = fileUploadMetadata.IsEnabled;

                    groupPropertiesChangedFlags |= GroupProperties.IsFileUploadEnabled;
                }
                else if (groupMetadataEntry is EnvironmentMetadata environmentMetadata)
                {
                    EnvironmentName = environmentMetadata.EnvironmentName;

                    groupPropertiesChangedFlags |= GroupProperties.EnvironmentName;
                }
            }

            return new GroupMetadataUpdateResult(groupPropertiesChangedFlags, newChatHistoryEnabledState);
        }

        /// <summary>
        /// Applies connector updates for this group only while Joined, so updates that arrive while
        /// Joining, Leaving or Ended are dropped.
        /// </summary>
        private void OnGroupPropertiesChanged(object sender, CaldaVex.Core.Collaboration.Connectors.GroupPropertiesChangedEventArgs groupPropertiesChangedEventArgs)
        {
            // IDs compare without regard to case, so an event for "ABC" is handled by a model
            // whose Id is "abc".
            if (groupPropertiesChangedEventArgs.GroupId.Equals(Id, StringComparison.OrdinalIgnoreCase) == false)
            {
                return;
            }

            IEnumerable<IGroupMetadata> groupMetadata = groupPropertiesChangedEventArgs.Metadata;

            if (State != GroupState.Joined)
            {
                Logger.Verbose("Ignoring notification of properties changed for group '{0}' with '{1}' metadata instances as the group state is '{2}'.",
                                Id,
                                groupMetadata.Count(),
                                State);

                return;
            }

            Logger.Verbose("Handling notification of properties changed for group '{0}' by updating properties with '{1}' metadata.",
                           Id,
                           groupMetadata.Count());

            GroupMetadataUpdateResult groupMetadataUpdateResult = UpdatePropertiesFromMetadata(groupMetadata);

            // Runs before the None check below because a chat history entry adds no flag, so a
            // history-only update still reaches the message model even though no PropertiesChanged
            // is raised.
            NotifyChatHistoryStateChangedFromGroupMetadataUpdateResult(groupMetadataUpdateResult);

            GroupProperties groupPropertiesChangedFlags = groupMetadataUpdateResult.UpdatedGroupProperties;

            if (groupPropertiesChangedFlags == GroupProperties.None)
            {
                Logger.Verbose("Abandoning declaring properties as changed for group '{0}' after application of '{1}' metadata instances as no properties were changed.",
                               Id,
                               groupMetadata.Count());

                return;
            }

            Logger.Info("Properties of group '{0}' have been updated as Name='{1}', Topic Length='{2}', Description Length='{3}', Is Auditorium='{4}', Is Presenter='{5}', Domain='{6}', Add-In='{7}', File Upload='{8}'. The properties changed event will be propagated with changed properties '{9}'.",
                        Id,
                        Name ?? "<none>",
                        Topic?.Length.ToString() ?? "<none>",
                        Description?.Length.ToString() ?? "<none>",
                        IsAuditorium,
                        IsPresenter,
                        Domain,
                        AddIn ?? "<none>",
                        IsFileUploadEnabled,
                        groupPropertiesChangedFlags);

            EventUtilities.SafeRaise(this,
                                     ref PropertiesChanged,
                                     new GroupPropertiesChangedEventArgs(groupPropertiesChangedFlags));
        }

        /// <summary>
        /// Unlike the join path, a missing chat history entry means no change and nothing is sent;
        /// true maps to loadable and false to disabled.
        /// </summary>
        private void NotifyChatHistoryStateChangedFromGroupMetadataUpdateResult(GroupMetadataUpdateResult groupMetadataUpdateResult)
        {
            AssertionHelper.NotNull(groupMetadataUpdateResult, "groupMetadataUpdateResult");

            bool? newChatHistoryEnabledState = groupMetadataUpdateResult.NewChatHistoryEnabledState;

            if (newChatHistoryEnabledState == null)
            {
                Logger.Verbose("Abandoning notifying of chat history state change for group '{0}' as the state was not changed as part of the metadata update.",
                 Id);

                return;
            }

            if (newChatHistoryEnabledState == true)
            {
                Logger.Verbose("Notifying that chat history state is now loadable in group '{0}' as the group metadata represents a state update.", Id);
                conversationMessagesModel.NotifyChatHistoryLoadable();
            }
            else
            {
                Logger.Verbose("Notifying that chat history state is now disabled in group '{0}' as the group metadata represents a state update.", Id);
                conversationMessagesModel.NotifyChatHistoryDisabled();
            }
        }

        /// <summary>
        /// Moves this group to Ended on a kick. From Joining, Joined or Leaving the table allows
        /// it; from Initial or Ended the transition fails and is only logged. Dispose removes this
        /// handler, so a disposed model no longer receives kicks.
        /// </summary>
        private void OnGroupSessionKicked(object sender, GroupKickedEventArgs groupKickedEventArgs)
        {
            if (groupKickedEventArgs.GroupId.Equals(Id, StringComparison.OrdinalIgnoreCase) == false)
            {
                return;
            }

            Logger.Verbose("Handling notification of group session kicked for group'{0}' by declaring group session as ended.", Id);

            if (stateMachine.Transition(GroupState.Ended) == false)
            {
                Logger.Verbose("Handling failure to declare group state as ended for group '{0}' by taking no action. The state is now '{1}'.", Id, State);
            }
        }

        /// <summary>
        /// Turns use after Dispose into ObjectDisposedException, building the message from
        /// description, for example "Cannot join group as this instance has been disposed."
        /// </summary>
        private void AssertNotDisposed(string description)
        {
            AssertionHelper.NotNull(description, "description");

            if (stateMachine.State == GroupState.Disposed)
            {
                throw new ObjectDisposedException("Cannot " + description + " as this instance has been disposed.", "Group Model");
            }
        }

        /// <summary>
        /// Ended leads only to Disposed, so an ended group cannot be joined again and the
        /// collection replaces it instead. Leaving can return to Joined because a failed leave
        /// restores the joined state.
        /// </summary>
        static GroupModel()
        {
            StateMachineFactory = new StateMachineFactory<GroupState>(GroupState.Initial);

            StateMachineFactory.When(GroupState.Initial).CanTransition(GroupState.Joining).CanTransition(GroupState.Disposed);
            StateMachineFactory.When(GroupState.Joining).CanTransition(GroupState.Joined).CanTransition(GroupState.Ended).CanTransition(GroupState.Disposed);
            StateMachineFactory.When(GroupState.Joined).CanTransition(GroupState.Leaving).CanTransition(GroupState.Ended).CanTransition(GroupState.Disposed);
            StateMachineFactory.When(GroupState.Leaving).CanTransition(GroupState.Joined).CanTransition(GroupState.Ended).CanTransition(GroupState.Disposed);
            StateMachineFactory.When(GroupState.Ended).CanTransition(GroupState.Disposed);
        }

        /// <summary>
        /// Per instance, so each group moves through the shared table on its own.
        /// </summary>
        private readonly StateMachine<GroupState> stateMachine;

        private readonly IConnector connector;
        private readonly IGroupParticipantsModel groupParticipantsModel;
        private readonly IConversationMessagesModel conversationMessagesModel;
        private readonly IGroupAliasModel groupAliasModel;
    }
}
