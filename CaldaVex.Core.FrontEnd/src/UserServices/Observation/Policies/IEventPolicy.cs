/*
 * Receives incoming compatibility-model events through one Handle overload per event type. The
 * events cover chat requests, contacts, errors, group directory and membership, messages,
 * preferences, quit, stories and the user directory. It also exposes the time of its last
 * activity.
 */
using System;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    internal interface IEventPolicy
    {
        /// <summary>
        /// A DateTimeOffset, so the value carries its offset from UTC.
        /// </summary>
        DateTimeOffset LastActivity { get; }

        void Handle(ChatRequestAutoAcceptedEvent chatRequestAutoAcceptedEvent);

        void Handle(ChatRequestCanceledEvent chatRequestCanceledEvent);

        void Handle(ChatRequestReceivedEvent chatRequestReceivedEvent);

        void Handle(ContactAddedEvent contactAddedEvent);

        void Handle(ContactRemovedEvent contactRemovedEvent);

        void Handle(ErrorEvent errorEvent);

        void Handle(GroupDirectoryListEvent groupDirectoryListEvent);

        void Handle(GroupJoinedEvent groupJoinedEvent);

        void Handle(GroupLeaveEvent groupLeaveEvent);

        void Handle(GroupMemberModeEvent groupMemberModeEvent);
        
        void Handle(MessageReceivedEvent messageReceivedEvent);

        void Handle(PreferencesEvent preferencesEvent);

        void Handle(QuitEvent quitEvent);

        void Handle(StoryReceivedEvent storyReceivedEvent);

        void Handle(UserDirectoryListEvent userDirectoryListEvent);
    }
}
