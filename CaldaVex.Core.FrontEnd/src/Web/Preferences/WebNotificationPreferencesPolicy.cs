/*
 * Supplies push-notification decisions for web sessions: a fixed options bundle, a false answer
 * from every relevance check, and per-conversation metadata saying whether to show a toast and
 * whether to play a sound. The three metadata methods first filter the incoming update, then share
 * CreateWebNotificationMetadata. That method reads the session's notification preferences model on
 * each call and asks it for separate toast and sound policies. The only instance state is
 * sessionModel, and the options bundle is one static object shared by every instance.
 */
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using CaldaVex.Core.FrontEnd.Web.Protocol.Conversation;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    /// <summary>
    /// A notification preferences policy for <see cref="WebNotificationPreferences"/>.
    /// </summary>
    internal sealed class WebNotificationPreferencesPolicy : INotificationPreferencesPolicy
    {
        /// <summary>
        /// NotificationPreferences is read from this on every metadata request, and nothing taken
        /// from it is cached here.
        /// </summary>
        private readonly ISessionModel sessionModel;

        /// <summary>
        /// Built once with empty metadata and returned by both options getters, whatever
        /// conversation or update they receive.
        /// </summary>
        private static readonly PushNotificationOptionsBundle WebPushNotificationOptionsBundle = new PushNotificationOptionsBundle(new WebPushNotificationOptions(), Enumerable.Empty<AbstractMetadata>());

        /// <summary>
        /// Creates a new instance of the <see cref="WebNotificationPreferencesPolicy"/> class.
        /// </summary>
        public WebNotificationPreferencesPolicy(ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(sessionModel, nameof(sessionModel));

            this.sessionModel = sessionModel;
        }

        /// <inheritdoc />
        public PushNotificationOptionsBundle GetChatStateUpdateNotificationOptions(string conversationId)
        {
            // The conversation id is ignored.
            return WebPushNotificationOptionsBundle;
        }

        /// <inheritdoc />
        public bool IsRelevantPrivateChatStateUpdateForPushResponse(PrivateChatStateUpdate privateChatStateUpdate)
        {
            // This returns false, as do the other two relevance checks below, whatever their
            // input.
            return false;
        }

        /// <inheritdoc />
        public bool IsRelevantMultipartyChatStateUpdate(MultipartyChatStateUpdate multipartyChatStateUpdate)
        {
            return false;
        }

        /// <inheritdoc />
        public bool IsRelevantUnreadCountUpdateForPushResponse(string conversationId, UnreadCountUpdate unreadCountUpdate)
        {
            return false;
        }

        /// <inheritdoc />
        public PushNotificationOptionsBundle GetUnreadCountUpdatePushNotificationOptions(string conversationId, UnreadCountUpdate unreadCountUpdate)
        {
            // Returns the same shared bundle, and both arguments are ignored.
            return WebPushNotificationOptionsBundle;
        }

        /// <inheritdoc />
        public IEnumerable<AbstractMetadata> GetUnreadCountMetadata(string conversationId, UnreadCountUpdate unreadCountUpdate)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, nameof(conversationId));
            AssertionHelper.NotNull(unreadCountUpdate, nameof(unreadCountUpdate));

            var isAlert = unreadCountUpdate.TriggeredWithAlert;
            // Duplicate filter names are removed lazily, only when a notifiable policy enumerates
            // them.
            var matchedFilters = unreadCountUpdate.MatchedFilters.Distinct();
            // All returns true for an empty reasons collection, so an update with no reasons gets
            // non-notifying metadata. Example: a list holding NewMessage plus any other reason
            // reaches the preference check, while a list without NewMessage does not.
            if (unreadCountUpdate.UnreadCountUpdateReasons.All(reason => reason != UnreadCountUpdateReason.NewMessage))
            {
                Logger.Verbose("Returning non-notifying web notification metadata for conversation '{0}' as the unread count update is not for a new message.", conversationId);
                // Still returns one entry, with toast and sound both off, unlike the chat-state
                // methods, which return no entries for non-incoming states.
                return new WebNotificationMetadata(false, false).ToEnumerable();
            }

            return CreateWebNotificationMetadata(conversationId, isAlert, matchedFilters).ToEnumerable();
        }

        /// <inheritdoc />
        public IEnumerable<AbstractMetadata> GetPrivateChatStateMetadata(string conversationId, PrivateChatStateUpdate privateChatStateUpdate)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, nameof(conversationId));
            AssertionHelper.NotNull(privateChatStateUpdate, nameof(privateChatStateUpdate));

            // Only an Incoming private chat produces metadata. Every other state yields an empty
            // sequence rather than a non-notifying entry.
            if (privateChatStateUpdate.State != PrivateChatState.Incoming)
            {
                return Enumerable.Empty<AbstractMetadata>();
            }

            // Chat-state updates carry no alert or matched filters, so the policies decide with
            // isAlert false and an empty filter list.
            return CreateWebNotificationMetadata(conversationId, false, Enumerable.Empty<string>()).ToEnumerable();
        }

        /// <inheritdoc />
        public IEnumerable<AbstractMetadata> GetMultipartyChatStateMetadata(string conversationId, MultipartyChatStateUpdate multipartyChatStateUpdate)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, nameof(conversationId));
            AssertionHelper.NotNull(multipartyChatStateUpdate, nameof(multipartyChatStateUpdate));

            // Applies the same Incoming-only rule as the private chat case.
            if (multipartyChatStateUpdate.State != MultipartyChatState.Incoming)
            {
                return Enumerable.Empty<AbstractMetadata>();
            }
            
            return CreateWebNotificationMetadata(conversationId, false, Enumerable.Empty<string>()).ToEnumerable();
        }

        private WebNotificationMetadata CreateWebNotificationMetadata(string conversationId, bool isAlert, IEnumerable<string> matchedFilters)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, nameof(conversationId));
            AssertionHelper.NotNull(matchedFilters, nameof(matchedFilters));

            // The as cast yields null instead of throwing when the session holds a preferences
            // model of another type.
            var webNotificationPreferenceModel = sessionModel.NotificationPreferences as IWebNotificationPreferencesModel;
            if (webNotificationPreferenceModel == null)
            {
                Logger.Warn("Returning default web notification metadata for conversation '{0}' as the notification preferences model is not of the expected type.", conversationId);
                // The fallback turns both the toast and the sound on.
                return new WebNotificationMetadata(true, true);
            }

            // Toast and sound come from two separate policies given the same isAlert and filters,
            // so one can be on while the other is off.
            var toastNotifiablePolicy = webNotificationPreferenceModel.GetToastNotifiablePolicy(conversationId);
            var soundNotifiablePolicy = webNotificationPreferenceModel.GetSoundNotifiablePolicy(conversationId);
            Logger.Verbose("Determining notifiable status for building web notification metadata for conversation '{0}', using notifiable toast policy '{1}' and notifiable sound policy '{2}'.", conversationId, toastNotifiablePolicy, soundNotifiablePolicy);
            var shouldDisplayToastNotification = toastNotifiablePolicy.IsNotifiable(isAlert, matchedFilters);
            var shouldPlaySound = soundNotifiablePolicy.IsNotifiable(isAlert, matchedFilters);
            return new WebNotificationMetadata(shouldDisplayToastNotification, shouldPlaySound);
        }
    }
}
