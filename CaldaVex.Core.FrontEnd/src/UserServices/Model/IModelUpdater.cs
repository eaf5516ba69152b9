/*
 * Applies incoming compatibility events to the model, with one overload per event type. Seven of
 * the ten overloads take a saveDelta flag.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using Compatibility.Model.Events;

    internal interface IModelUpdater
    {
        void Update(ChatRequestAutoAcceptedEvent chatRequestAutoAcceptedEvent);
        void Update(ChatRequestCanceledEvent chatRequestCanceledEvent);
        void Update(ContactAddedEvent contactAddedEvent);
        void Update(GroupJoinedEvent groupJoinedEvent, bool saveDelta);
        void Update(GroupLeaveEvent groupLeaveEvent, bool saveDelta);
        /// <summary>
        /// This is the only overload that returns a value.
        /// </summary>
        bool Update(GroupMemberModeEvent groupMemberModeEvent, bool saveDelta);
        void Update(MessageReceivedEvent messageReceivedEvent, bool saveDelta);
        void Update(PreferencesEvent preferencesEvent, bool saveDelta);
        void Update(QuitEvent quitEvent, bool saveDelta);
        void Update(StoryReceivedEvent storyReceivedEvent, bool saveDelta);
    }
}
