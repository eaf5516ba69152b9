/*
 * Default handling of incoming connector events: most handlers pass the event to ModelUpdater, and
 * several also subscribe UserInfoManager to the chat or sender id the event carries. Directory
 * list events are turned into persistent responses by PersistentResponseGenerator and queued on
 * SessionModel.PendingResponses; they are not sent through ResponseManager. Every handler is
 * virtual, so derived policies can replace or extend single events, and contact added, contact
 * removed and error events do nothing here. LastActivity is left for subclasses to supply.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    internal abstract class BaseEventPolicy : IEventPolicy
    {
        protected BaseEventPolicy(ISessionModel sessionModel, IModelUpdater modelUpdater,
            IPersistentResponseGenerator persistentResponseGenerator, IPersistentResponseManager responseManager,
            ICoupledConnector<IConnector, Collaboration.Connectors.IConnector> connector, IUserInfoManager userInfoManager)
        {
            SessionModel = sessionModel;
            ModelUpdater = modelUpdater;
            PersistentResponseGenerator = persistentResponseGenerator;
            ResponseManager = responseManager;
            Connector = connector;
            UserInfoManager = userInfoManager;
        }

        protected IModelUpdater ModelUpdater { get; }
        protected IPersistentResponseGenerator PersistentResponseGenerator { get; }
        protected IPersistentResponseManager ResponseManager { get; }
        protected ISessionModel SessionModel { get; }
        protected IUserInfoManager UserInfoManager { get; }
        protected ICoupledConnector<IConnector, Collaboration.Connectors.IConnector> Connector { get; }
        /// <summary>
        /// Abstract because the base keeps no activity time of its own; each derived policy decides
        /// what this reports.
        /// </summary>
        public abstract DateTimeOffset LastActivity { get; }

        public virtual void Handle(ChatRequestAutoAcceptedEvent chatRequestAutoAcceptedEvent)
        {
            ModelUpdater.Update(chatRequestAutoAcceptedEvent);
            var chatId = chatRequestAutoAcceptedEvent.ChatId;
            UserInfoManager.Subscribe(chatId.ToEnumerable());
        }

        public virtual void Handle(ChatRequestCanceledEvent chatRequestCanceledEvent)
        {
            ModelUpdater.Update(chatRequestCanceledEvent);
        }

        public virtual void Handle(ChatRequestReceivedEvent chatRequestReceivedEvent)
        {
            // In the base policy a received request only subscribes the requester's user info; the
            // model is not updated for it.
            var requesterId = chatRequestReceivedEvent.RequesterId;
            UserInfoManager.Subscribe(requesterId.ToEnumerable());
        }

        public virtual void Handle(ContactAddedEvent contactAddedEvent)
        {
        }

        public virtual void Handle(ContactRemovedEvent contactRemovedEvent)
        {
        }

        public virtual void Handle(ErrorEvent errorEvent)
        {
        }

        public virtual void Handle(GroupDirectoryListEvent groupDirectoryListEvent)
        {
            // The generator may return null, which EnqueueResponses treats as no responses.
            IEnumerable<IPersistentResponse> responses = PersistentResponseGenerator.GenerateResponses(groupDirectoryListEvent);
            EnqueueResponses(responses);
        }

        public virtual void Handle(GroupJoinedEvent groupJoinedEvent)
        {
            ModelUpdater.Update(groupJoinedEvent, true);
        }

        public virtual void Handle(GroupLeaveEvent groupLeaveEvent)
        {
            ModelUpdater.Update(groupLeaveEvent, true);
        }

        public virtual void Handle(GroupMemberModeEvent groupMemberModeEvent)
        {
            ModelUpdater.Update(groupMemberModeEvent, true);
        }

        public virtual void Handle(MessageReceivedEvent messageReceivedEvent)
        {
            // Only private chats subscribe the sender's info; messages of other chat types still
            // reach the model update below.
            if (messageReceivedEvent.ChatType == Compatibility.Model.ChatType.Private)
            {
                UserInfoManager.Subscribe(messageReceivedEvent.FromId.ToEnumerable());
            }
            ModelUpdater.Update(messageReceivedEvent, true);
        }

        public virtual void Handle(PreferencesEvent preferencesEvent)
        {
            ModelUpdater.Update(preferencesEvent, true);
        }

        public virtual void Handle(QuitEvent quitEvent)
        {
            ModelUpdater.Update(quitEvent, true);
        }

        public virtual void Handle(StoryReceivedEvent storyReceivedEvent)
        {
            ModelUpdater.Update(storyReceivedEvent, true);
            // Same private-only subscription as for messages, but here it runs after the model
            // update instead of before it.
            if (storyReceivedEvent.ChatType == Compatibility.Model.ChatType.Private)
            {
                UserInfoManager.Subscribe(storyReceivedEvent.FromId.ToEnumerable());
            }
        }

        public virtual void Handle(UserDirectoryListEvent userDirectoryListEvent)
        {
            IEnumerable<IPersistentResponse> responses = PersistentResponseGenerator.GenerateResponses(userDirectoryListEvent);
            EnqueueResponses(responses);
        }

        protected void EnqueueResponses(IEnumerable<IPersistentResponse> responses)
        {
            // A null sequence means nothing to queue, so handlers can pass generator output
            // without checking it.
            if (responses == null)
            {
                return;
            }
            // Responses enter the pending queue in the order the sequence yields them.
            foreach (IPersistentResponse response in responses)
            {
                SessionModel.PendingResponses.Enqueue(response);
            }
        }

        protected bool IsLocalUser(string userId)
        {
            // Ordinal comparison ignoring case, so "abc" matches a local id of "ABC". userId must
            // not be null, because Equals is called on it.
            return userId.Equals(SessionModel.SessionState.LocalUserId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
