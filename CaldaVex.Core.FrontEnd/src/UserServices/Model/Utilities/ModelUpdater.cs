/*
 * Applies incoming events to the session model supplied at construction. The group member mode
 * handler compares the event's user with the local user ID from the session state. For a presenter
 * change it updates the matching group's presenter flag, and its return value reports whether an
 * update happened.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    internal sealed class ModelUpdater : IModelUpdater
    {
        private readonly ISessionModel sessionModel;

        public ModelUpdater(ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(sessionModel, nameof(sessionModel));

            this.sessionModel = sessionModel;
        }

        public void Update(ChatRequestAutoAcceptedEvent chatRequestAutoAcceptedEvent)
        {
        }

        public void Update(ChatRequestCanceledEvent chatRequestCanceledEvent)
        {
        }

        public void Update(ContactAddedEvent contactAddedEvent)
        {
        }

        public void Update(GroupJoinedEvent groupJoinedEvent, bool saveDelta)
        {
        }

        public void Update(GroupLeaveEvent groupLeaveEvent, bool saveDelta)
        {
        }

        /// <summary>
        /// Update the group member mode in case we are presenter.
        /// </summary>
        public bool Update(GroupMemberModeEvent groupMemberModeEvent, bool saveDelta)
        {
            AssertionHelper.NotNull(groupMemberModeEvent, nameof(groupMemberModeEvent));
            
            try
            {
                // Both checks below return false without touching the model. The event must
                // concern the session's local user, with IDs compared ignoring case, and it must
                // carry a set-presenter or unset-presenter mode.
                var groupId = groupMemberModeEvent.GroupId;
                var currentUserId = groupMemberModeEvent.User.UserId;
                var receivedModes = groupMemberModeEvent.Mode.Values.ToArray();

                //Checking for presenter only events.
                //If current user status is not changed, the do not update model.
                if (!currentUserId.Equals(sessionModel.SessionState.LocalUserId, StringComparison.OrdinalIgnoreCase))
                    return false;
                if (!receivedModes.Contains(ModeValue.SetPresenter) && !receivedModes.Contains(ModeValue.UnsetPresenter))
                    return false;

                // When both modes are present, SetPresenter wins: modes of [SetPresenter,
                // UnsetPresenter] give true.
                var isPresenter = receivedModes.Contains(ModeValue.SetPresenter);

                // GetModel throws InvalidModelStateException for an unknown group ID. That
                // exception lands in the catch below, so the method returns false.
                var conversationModel = sessionModel.Groups.GetModel(groupId);

                conversationModel.UpdateIsPresenter(isPresenter);
                return true;
            }
            catch (InvalidModelStateException exception)
            {
                Logger.Error(
                    "Could not update session model with group member mode event as an invalid model state was detected.",
                    exception);
            }

            // Reached only after an InvalidModelStateException has been logged. Other exception
            // types propagate to the caller.
            return false;
        }

        public void Update(MessageReceivedEvent messageReceivedEvent, bool saveDelta)
        {
        }

        public void Update(PreferencesEvent preferencesEvent, bool saveDelta)
        {
        }

        public void Update(QuitEvent quitEvent, bool saveDelta)
        {
        }

        public void Update(StoryReceivedEvent storyReceivedEvent, bool saveDelta)
        {
        }
    }
}
