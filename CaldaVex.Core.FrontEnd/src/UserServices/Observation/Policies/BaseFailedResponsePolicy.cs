/*
 * Reacts to a failed response by undoing the matching changes in the session delta or session
 * model. Most handlers look up the delta model keyed by the response's chat, group, user or
 * multiparty chat id and call Revert, usually with the same update data the response carried.
 * Error, group directory and history search responses are not reverted; they are queued on
 * SessionModel.PendingResponses. Most reverts catch InvalidModelStateException and log it, and
 * inside loops the catch is per item, so one bad entry does not stop the rest.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;


using System.Linq;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    internal abstract class BaseFailedResponsePolicy : IFailedResponsePolicy
    {
        protected BaseFailedResponsePolicy(ISessionModel sessionModel, ISessionDelta sessionDelta)
        {
            // Both dependencies are checked once here; the handlers dereference them with no
            // further checks.
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(sessionDelta, "sessionDelta");
            SessionModel = sessionModel;
            SessionDelta = sessionDelta;
        }

        protected ISessionDelta SessionDelta { get; }
        protected ISessionModel SessionModel { get; }

        public virtual void Handle(PrivateChatStateUpdateResponse privateChatStateUpdateResponse)
        {
            try
            {
                // Revert gets no update argument here, so the chat id alone selects which delta is
                // undone.
                SessionDelta.PrivateChatStates.GetModel(privateChatStateUpdateResponse.ChatId).Revert();
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to revert delta for private chat state update response as an invalid model state was detected.", e);
            }
        }

        public virtual void Handle(ComposingStateUpdateResponse composingStateUpdateResponse)
        {
            try
            {
                // The response's composing states are wrapped in a
                // ConversationComposingStateUpdate, the type this Revert takes.
                SessionDelta.ConversationComposingStates.GetModel(composingStateUpdateResponse.ChatId)
                    .Revert(new ConversationComposingStateUpdate(composingStateUpdateResponse.ComposingStates));
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to revert delta for composing state update response as an invalid model state was detected.", e);
            }
        }

        public virtual void Handle(DesktopContactsUpdateResponse desktopContactsUpdateResponse)
        {
            // Desktop contacts and desktop groups are reverted on SessionModel, not SessionDelta,
            // through their own methods and with no exception handler.
            SessionModel.DesktopContacts.RevertContactDelta(desktopContactsUpdateResponse.DesktopContactsUpdate);
        }

        public virtual void Handle(DesktopGroupsResponse desktopGroupsResponse)
        {
            SessionModel.DesktopGroups.RevertDelta();
        }

        public virtual void Handle(ErrorResponse errorResponse)
        {
            // Error, group directory and history search responses have no delta to undo, so they
            // are handed back through the pending response queue.
            SessionModel.PendingResponses.Enqueue(errorResponse);
        }

        public virtual void Handle(GroupDirectoryResponse groupDirectoryResponse)
        {
            SessionModel.PendingResponses.Enqueue(groupDirectoryResponse);
        }

        public virtual void Handle(GroupsUpdatesResponse groupsUpdatesResponse)
        {
            // Each group is reverted in its own try block. For example, if group "a" throws
            // InvalidModelStateException and "b" does not, the failure for "a" is logged and "b"
            // is still reverted.
            foreach (string groupId in groupsUpdatesResponse.GroupUpdates.Keys)
            {
                try
                {
                    SessionDelta.Groups.GetModel(groupId).Revert(groupsUpdatesResponse.GroupUpdates[groupId]);
                }
                catch (InvalidModelStateException e)
                {
                    Logger.Error("Failed to revert delta for group update response for group '{0}' as an invalid model state was detected.", e, groupId);
                }
            }
        }
        
        public virtual void Handle(GroupParticipantsUpdateResponse groupParticipantsUpdateResponse)
        {
            // This revert has no catch, so an InvalidModelStateException thrown here reaches the
            // caller.
            SessionDelta.GroupParticipants
                .GetModel(groupParticipantsUpdateResponse.GroupId)
                .Revert(groupParticipantsUpdateResponse.GroupParticipantsUpdate);
        }

        public virtual void Handle(HashtagsUpdateResponse hashtagsUpdateResponse)
        {
            try
            {
                SessionDelta.Hashtags
                    .GetModel(hashtagsUpdateResponse.ChatId)
                    .Revert(hashtagsUpdateResponse.HashtagsUpdate);
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to revert delta for hashtags update response for conversation '{0}' as an invalid model state was detected.", e, hashtagsUpdateResponse.ChatId);
            }
        }

        public virtual void Handle(HistorySearchResponse historySearchResponse)
        {
            SessionModel.PendingResponses.Enqueue(historySearchResponse);
        }
        
        public virtual void Handle(MessagesResponse messagesResponse)
        {
            try
            {
                // Only the ids of the response's messages are passed, so the revert is limited to
                // those messages. Select is lazy, so the ids are read only when Revert enumerates
                // them.
                SessionDelta.ConversationMessages
                    .GetModel(messagesResponse.ChatId)
                    .Revert(messagesResponse.Messages.Select(m => m.MessageId));
            }   
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to revert delta for messages update response for conversation '{0}' as an invalid model state was detected.", e, messagesResponse.ChatId);
            }
        }

        public virtual void Handle(NotificationPreferencesUpdateResponse notificationPreferencesUpdateResponse)
        {
            try
            {
                var notificationPreferenceUpdates = notificationPreferencesUpdateResponse.NotificationPreferencesUpdates;
                // Notification preferences use one delta object, not a model looked up by id.
                SessionDelta.NotificationPreferencesDelta
                    .Revert(notificationPreferenceUpdates);
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to revert delta for notification preferences update response for conversation '{0}' as an invalid model state was detected.", e, notificationPreferencesUpdateResponse);
            }
        }

        public virtual void Handle(UnreadCountsResponse unreadCountsResponse)
        {
            // Each entry is matched against conversation counts first and filter counts second. An
            // id found in both reverts only the conversation count, and an id found in neither is
            // skipped without logging.
            foreach (var unreadCount in unreadCountsResponse.UnreadCounts)
            {
                try
                {
                    if (SessionDelta.ConversationUnreadCounts.HasModel(unreadCount.ChatId))
                    {
                        SessionDelta.ConversationUnreadCounts.GetModel(unreadCount.ChatId).Revert(unreadCount.UnreadCountUpdate);
                    }
                    else if (SessionDelta.FilterUnreadCounts.HasModel(unreadCount.ChatId))
                    {
                        SessionDelta.FilterUnreadCounts.GetModel(unreadCount.ChatId).Revert(unreadCount.UnreadCountUpdate);
                    }
                }
                catch (InvalidModelStateException e)
                {
                    Logger.Error("Failed to revert delta for unread count update response for conversation '{0}' as an invalid model state was detected.", e, unreadCount.ChatId);
                }
            }
        }

        public virtual void Handle(UserUpdatesResponse userUpdatesResponse)
        {
            try
            {
                SessionDelta.Users.GetModel(userUpdatesResponse.UserId).Revert(userUpdatesResponse.UserUpdates);
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to revert delta for user updates response for user '{0}' as an invalid model state was detected.", e, userUpdatesResponse.UserId);
            }
        }

        public virtual void Handle(HistoryStateUpdateResponse historyStateUpdateResponse)
        {
            try
            {
                // The history length and the history state for the chat are reverted together in a
                // single call.
                SessionDelta.ConversationMessages
                    .GetModel(historyStateUpdateResponse.ChatId)
                    .Revert(historyStateUpdateResponse.HistoryLength, historyStateUpdateResponse.ConversationMessagesHistoryState);
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to revert delta for history state update response for conversation '{0}' as an invalid model state was detected.", e, historyStateUpdateResponse.ChatId);
            }
        }

        public virtual void Handle(ConversationMessageSummaryUpdateResponse conversationMessageSummaryUpdateResponse)
        {
            try
            {
                // Like private chat state, summaries revert by chat id alone, with no update
                // argument.
                SessionDelta.ConversationMessageSummaries
                    .GetModel(conversationMessageSummaryUpdateResponse.ChatId)
                    .Revert();
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to revert delta for conversation messages summaries as an invalid model state was detected.", e);
            }
        }

        public virtual void Handle(MultipartyChatParticipantsUpdateResponse multipartyChatParticipantsUpdateResponse)
        {
            // Participants revert on the collection itself, with the chat id and the update, not
            // through GetModel, and with no catch.
            SessionDelta.MultipartyChatParticipants
                .Revert(multipartyChatParticipantsUpdateResponse.MultipartyChatId,
                    multipartyChatParticipantsUpdateResponse.MultipartyChatParticipantsUpdate);
        }

        public virtual void Handle(MultipartyChatsUpdateResponse multipartyChatsUpdateResponse)
        {
            // Each multiparty chat is reverted inside its own try block; the logged message does
            // not include the chat id.
            foreach (var kvp in multipartyChatsUpdateResponse.MultipartyChatUpdates)
            {
                var id = kvp.Key;
                var updates = kvp.Value;
                try
                {
                    SessionDelta.MultipartyChats
                        .GetModel(id)
                        .Revert(updates);
                }
                catch (InvalidModelStateException e)
                {
                    Logger.Error("Failed to revert delta for a multiparty chat update as an invalid model state was detected.", e);
                }
            }
        }

        public virtual void Handle(CallUpdatedResponse callUpdatedResponse)
        {
            // A null response fails this assertion before the calls delta is touched.
            AssertionHelper.NotNull(callUpdatedResponse, "callUpdatedResponse");
            SessionDelta.Calls.Revert(callUpdatedResponse.CallUpdates);
        }

        public virtual void Handle(SessionConfigurationUpdateResponse sessionConfigUpdatedResponse)
        {
            // Like calls, session configuration reverts on a single delta object with the
            // response's updates and no catch.
            SessionDelta.SessionConfigurationDelta.Revert(sessionConfigUpdatedResponse.SessionConfigurationUpdates);
        }
    }
}
