namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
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

    /// <summary>
    ///     Class that implements a policy for handling generic notification preferences.
    /// </summary>
    internal sealed class GenericNotificationPreferencesPolicy : INotificationPreferencesPolicy
    {
        #region Static Read-Only Fields

        /// <summary>
        /// One options instance is shared by every policy and bundle built here, so it must hold no
        /// per-user or per-conversation state.
        /// </summary>
        private static readonly IPushNotificationOptions PushNotificationOptions = new GenericPushNotificationOptions();

        #endregion

        #region Fields

        /// <summary>
        /// Read on every unread-count update, so a preferences model replaced on the session takes
        /// effect for the next update without rebuilding this policy.
        /// </summary>
        private readonly ISessionModel sessionModel;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="GenericNotificationPreferencesPolicy" /> class.
        /// </summary>
        /// <param name="sessionModel"> The session model. </param>
        public GenericNotificationPreferencesPolicy(ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            this.sessionModel = sessionModel;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Gets a value indicating whether a <see cref="PrivateChatStateUpdate" /> is relevant for CaldaVex Mobile to
        ///     receive as part of a non-alerting push notification response.
        /// </summary>
        /// <remarks>
        ///     A common use of this property is when following a mobile device's push process, to determine if the device should
        ///     emit a user notification or not, based on the contents of the push notification response received from the
        ///     server.
        /// </remarks>
        /// <param name="privateChatStateUpdate">
        ///     The <see cref="PrivateChatStateUpdate" />.
        /// </param>
        /// <returns>
        ///     <see langword="true" /> if the feature is enabled; <see langword="false" /> otherwise.
        /// </returns>
        public bool IsRelevantPrivateChatStateUpdateForPushResponse(
            PrivateChatStateUpdate privateChatStateUpdate)
        {
            AssertionHelper.NotNull(privateChatStateUpdate, "privateChatStateUpdate");

            // Only incoming private chats are pushed; every other state of the update is dropped
            // from the non-alerting response.
            return privateChatStateUpdate.State == PrivateChatState.Incoming;
        }

        /// <summary>
        ///     Gets a value indicating whether a multiparty chat state update is relevant for CaldaVex Mobile to receive as
        ///     part of a non-alerting push notification response.
        /// </summary>
        /// <remarks>
        ///     A common use of this property is when following a mobile device's push process, to determine if the device should
        ///     emit a user notification or not, based on the contents of the push notification response received from the
        ///     server.
        /// </remarks>
        /// <param name="multipartyChatStateUpdate">
        ///     The multiparty chat state update.
        /// </param>
        /// <returns>
        ///     <see langword="true" /> if the feature is enabled; <see langword="false" /> otherwise.
        /// </returns>
        public bool IsRelevantMultipartyChatStateUpdate(
            MultipartyChatStateUpdate multipartyChatStateUpdate)
        {
            AssertionHelper.NotNull(multipartyChatStateUpdate, "multipartyChatStateUpdate");

            // Only incoming multiparty chats are pushed; every other state of the update is
            // dropped from the non-alerting response.
            return multipartyChatStateUpdate.State == MultipartyChatState.Incoming;
        }

        /// <summary>
        ///     Gets a value indicating whether an <see cref="UnreadCountUpdate" /> is relevant for CaldaVex Mobile to receive
        ///     as part of a push notification response.
        /// </summary>
        /// <remarks>
        ///     A common use of this property is when following a mobile device's push process, to determine if the device should
        ///     emit a user notification or not, based on the contents of the push notification response received from the
        ///     server.
        /// </remarks>
        /// <param name="conversationId">
        ///     The conversation ID of the conversation related to the unread count update.
        /// </param>
        /// <param name="unreadCountUpdate">
        ///     The unread count update.
        /// </param>
        /// <returns>
        ///     <see langword="true" /> if the feature is enabled; <see langword="false" /> otherwise.
        /// </returns>
        public bool IsRelevantUnreadCountUpdateForPushResponse(
            string conversationId,
            UnreadCountUpdate unreadCountUpdate)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(unreadCountUpdate, "unreadCountUpdate");

            // Every unread-count update is relevant for this device family; whether it alerts is
            // decided separately by the notifiable policy in GetUnreadCountMetadata.
            return true;
        }

        /// <summary>
        ///     Gets the push notification options to associate with a <see cref="UnreadCountUpdate" />, in the
        ///     context of the user's notification preferences.
        /// </summary>
        /// <remarks>
        ///     A common use of this property is for tailoring the outgoing push notification to include only options that the
        ///     platform handling the push notification can optionally expose to the end user. We do not want the platform to
        ///     expose options the user has by way we will likely block the undesired behavior from occurring at the
        ///     application server in the name of user preference privacy.
        /// </remarks>
        /// <param name="conversationId">
        ///     The conversation ID of the conversation related to the unread count update.
        /// </param>
        /// <param name="unreadCountUpdate">
        ///     The unread count update.
        /// </param>
        /// <returns>
        ///     A <see cref="PushNotificationOptionsBundle" />.
        /// </returns>
        public PushNotificationOptionsBundle GetUnreadCountUpdatePushNotificationOptions(
            string conversationId,
            UnreadCountUpdate unreadCountUpdate)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(unreadCountUpdate, "unreadCountUpdate");

            // The options bundle and the metadata are built from the same call, so the bundle
            // always agrees with what GetUnreadCountMetadata would return on its own.
            IEnumerable<AbstractMetadata> notificationMetadata = this.GetUnreadCountMetadata(
                conversationId,
                unreadCountUpdate);

            return new PushNotificationOptionsBundle(
                PushNotificationOptions,
                notificationMetadata);
        }

        /// <summary>
        ///     Gets the push notification options to associate with a <see cref="PrivateChatStateUpdate" />, in the
        ///     context of the user's notification preferences.
        /// </summary>
        /// <remarks>
        ///     A common use of this property is for tailoring the outgoing push notification to include only options that the
        ///     platform handling the push notification can optionally expose to the end user. We do not want the platform to
        ///     expose options the user has by way we will likely block the undesired behavior from occurring at the
        ///     application server in the name of user preference privacy.
        /// </remarks>
        /// <param name="conversationId">
        ///     The conversation ID of the conversation related to the chat state update.
        /// </param>
        /// <returns>
        ///     A <see cref="PushNotificationOptionsBundle" />.
        /// </returns>
        public PushNotificationOptionsBundle GetChatStateUpdateNotificationOptions(
            string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            // Chat state updates always alert here, with no preference lookup, unlike unread-count
            // updates.
            return new PushNotificationOptionsBundle(
                PushNotificationOptions,
                new NotificationMetadata(true).ToEnumerable());
        }

        /// <summary>
        ///     Gets the <see cref="NotificationMetadata" /> to associate with an <see cref="UnreadCountUpdate" />,
        ///     in the context of the user's notification preferences.
        /// </summary>
        /// <param name="conversationId">
        ///     The conversation ID of the conversation related to the unread count update.
        /// </param>
        /// <param name="unreadCountUpdate">
        ///     The unread count update.
        /// </param>
        /// <returns>
        ///     The enumerable sequence of <see cref="NotificationMetadata" />.
        /// </returns>
        public IEnumerable<AbstractMetadata> GetUnreadCountMetadata(
            string conversationId,
            UnreadCountUpdate unreadCountUpdate)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(unreadCountUpdate, "unreadCountUpdate");

            bool triggeredWithAlert = unreadCountUpdate.TriggeredWithAlert;
            // Duplicate filter names are removed before logging and before the notifiable policy
            // sees them, so a filter matched twice counts once. The sequence is deferred, so it is
            // enumerated again by each consumer.
            IEnumerable<string> matchedFilters = unreadCountUpdate.MatchedFilters.Distinct();

            IGenericNotificationPreferencesModel genericNotificationPreferencesModel =
                this.sessionModel.NotificationPreferences as IGenericNotificationPreferencesModel;

            // The cast yields null both when the session holds another preferences model type and
            // when it holds none, and both cases take the same path.
            if (genericNotificationPreferencesModel == null)
            {
                Logger.Warn(
                    "Cannot build push notification options bundle as the notification preferences model is of " +
                    "unknown type '{0}'. Notifications will be enabled by default.",
                    this.sessionModel.NotificationPreferences);

                // Falling back to notifiable rather than silent means an unexpected model never
                // causes a message to be missed, at the cost of ignoring the user's mute settings.
                return new NotificationMetadata(true).ToEnumerable();
            }

            // The policy is looked up per conversation, so one conversation can be muted while
            // others in the same session still alert.
            IGenericNotifiablePolicy notifiablePolicy = genericNotificationPreferencesModel.GetNotifiablePolicy(
                conversationId);

            Logger.Verbose(
                "Determining notifiable status for building notification metadata in push notification options " +
                "bundle for unread message in conversation '{0}', alert '{1}', and matched filters '{2}' using " +
                "notifiable policy '{3}'.",
                conversationId,
                triggeredWithAlert,
                string.Join(", ", matchedFilters),
                notifiablePolicy);

            // The alert flag and the filter matches together decide whether this update alerts;
            // the rule that combines them belongs to the notifiable policy.
            bool isNotifiable = notifiablePolicy.IsNotifiable(
                triggeredWithAlert,
                matchedFilters);

            return new NotificationMetadata(isNotifiable).ToEnumerable();
        }

        /// <summary>
        ///     Gets the <see cref="NotificationMetadata" /> to associate with a private chat state update.
        /// </summary>
        /// <param name="conversationId">
        ///     The conversation ID of the conversation related to the chat state update.
        /// </param>
        /// <param name="privateChatStateUpdate">
        ///     The private chat state update.
        /// </param>
        /// <returns>
        ///     The enumerable sequence of <see cref="NotificationMetadata" />.
        /// </returns>
        public IEnumerable<AbstractMetadata> GetPrivateChatStateMetadata(
            string conversationId,
            PrivateChatStateUpdate privateChatStateUpdate)
        {
            // Unlike the unread-count methods, these reject an empty conversation ID as well as
            // null.
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            AssertionHelper.NotNull(privateChatStateUpdate, "privateChatStateUpdate");

            // Private chat state metadata is always notifiable, whatever the user's preferences
            // are.
            return new NotificationMetadata(true).ToEnumerable();
        }

        /// <summary>
        ///     Gets the <see cref="NotificationMetadata" /> to associate with a multiparty chat state update.
        /// </summary>
        /// <param name="conversationId">
        ///     The conversation ID of the conversation related to the chat state update.
        /// </param>
        /// <param name="multipartyChatStateUpdate">
        ///     The multiparty chat state update.
        /// </param>
        /// <returns>
        ///     The enumerable sequence of <see cref="NotificationMetadata" />.
        /// </returns>
        public IEnumerable<AbstractMetadata> GetMultipartyChatStateMetadata(
            string conversationId,
            MultipartyChatStateUpdate multipartyChatStateUpdate)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            AssertionHelper.NotNull(multipartyChatStateUpdate, "multipartyChatStateUpdate");

            // Multiparty chat state metadata is always notifiable, whatever the user's preferences
            // are.
            return new NotificationMetadata(true).ToEnumerable();
        }

        #endregion
    }
}
