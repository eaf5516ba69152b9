using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// A notification preferences policy for use on Android mobile.
	/// This policy determines whether notifications are relevant based on the current notification preferences, and using filters to refine the
	/// relevance determinations. Support is not present for contextual relevance determination, but a generic notifiable policy abstraction is
	/// used to model the underlying behavior.
	/// </summary>
	internal sealed class AndroidNotificationPreferencesPolicy : INotificationPreferencesPolicy
	{
		private readonly ISessionModel sessionModel;

		/// <summary>
		/// Constructs a policy which will use the specified session model to determine preferences and filters.
		/// </summary>
		/// <param name="sessionModel">A model which defines the current preferences and filters.</param>
		public AndroidNotificationPreferencesPolicy(ISessionModel sessionModel)
		{
			AssertionHelper.NotNull(sessionModel, nameof(sessionModel));

			this.sessionModel = sessionModel;
		}

		/// <inheritdoc />
		public bool IsRelevantPrivateChatStateUpdateForPushResponse(PrivateChatStateUpdate privateChatStateUpdate)
		{
			AssertionHelper.NotNull(privateChatStateUpdate, nameof(privateChatStateUpdate));

			// Only incoming private chats are relevant; every other state is ignored.
			return privateChatStateUpdate.State == PrivateChatState.Incoming;
		}

		/// <inheritdoc />
		public bool IsRelevantMultipartyChatStateUpdate(MultipartyChatStateUpdate multipartyChatStateUpdate)
		{
			AssertionHelper.NotNull(multipartyChatStateUpdate, nameof(multipartyChatStateUpdate));

			// Only incoming multiparty chats are relevant; every other state is ignored.
			return multipartyChatStateUpdate.State == MultipartyChatState.Incoming;
		}

		/// <inheritdoc />
		public bool IsRelevantUnreadCountUpdateForPushResponse(string conversationId, UnreadCountUpdate unreadCountUpdate)
		{
			AssertionHelper.NotNull(conversationId, nameof(conversationId));
			AssertionHelper.NotNull(unreadCountUpdate, nameof(unreadCountUpdate));

			bool triggeredByAlert = unreadCountUpdate.TriggeredWithAlert;
			IEnumerable<string> matchedFilters = unreadCountUpdate.MatchedFilters;

			// If the notification preferences model is unknown, default relevancy to true.
			if (!(sessionModel.NotificationPreferences is IGenericNotificationPreferencesModel genericNotificationPreferencesModel))
			{
				Logger.Warn("Cannot determine unread count update relevance as the notification preferences model is of unknown type '{0}'.", sessionModel.NotificationPreferences);

				return true;
			}

			// The model chooses the policy for each conversation, so custom modes can override the
			// global one.
			IGenericNotifiablePolicy notifiablePolicy = genericNotificationPreferencesModel.GetNotifiablePolicy(conversationId);

			Logger.Verbose("Determining unread count state update relevance for conversation '{0}', alert '{1}', and matched filters '{2}' using notifiable policy '{3}'.", conversationId, triggeredByAlert, string.Join(", ", matchedFilters), notifiablePolicy);

			return notifiablePolicy.IsNotifiable(triggeredByAlert, matchedFilters);
		}

		/// <inheritdoc />
		public PushNotificationOptionsBundle GetUnreadCountUpdatePushNotificationOptions(string conversationId, UnreadCountUpdate unreadCountUpdate)
		{
			AssertionHelper.NotNull(conversationId, nameof(conversationId));
			AssertionHelper.NotNull(unreadCountUpdate, nameof(unreadCountUpdate));

			// Every conversation and update gets the same shared Android options bundle.
			return notificationOptionsBundle;
		}

		/// <inheritdoc />
		public PushNotificationOptionsBundle GetChatStateUpdateNotificationOptions(string conversationId)
		{
			AssertionHelper.NotNull(conversationId, nameof(conversationId));

			return notificationOptionsBundle;
		}

		/// <inheritdoc />
		public IEnumerable<AbstractMetadata> GetUnreadCountMetadata(string conversationId, UnreadCountUpdate unreadCountUpdate)
		{
			AssertionHelper.NotNull(conversationId, nameof(conversationId));
			AssertionHelper.NotNull(unreadCountUpdate, nameof(unreadCountUpdate));

			return Enumerable.Empty<AbstractMetadata>();
		}

		/// <inheritdoc />
		public IEnumerable<AbstractMetadata> GetPrivateChatStateMetadata(string conversationId, PrivateChatStateUpdate privateChatStateUpdate)
		{
			AssertionHelper.NotNullOrEmpty(conversationId, nameof(conversationId));
			AssertionHelper.NotNull(privateChatStateUpdate, nameof(privateChatStateUpdate));

			return Enumerable.Empty<AbstractMetadata>();
		}

		/// <inheritdoc />
		public IEnumerable<AbstractMetadata> GetMultipartyChatStateMetadata(string conversationId, MultipartyChatStateUpdate multipartyChatStateUpdate)
		{
			AssertionHelper.NotNullOrEmpty(conversationId, nameof(conversationId));
			AssertionHelper.NotNull(multipartyChatStateUpdate, nameof(multipartyChatStateUpdate));

			return Enumerable.Empty<AbstractMetadata>();
		}

		/// <summary>
		/// Built once and shared across all instances and calls.
		/// </summary>
		private static readonly PushNotificationOptionsBundle notificationOptionsBundle = new PushNotificationOptionsBundle(new Device.AndroidPushNotificationOptions(), Enumerable.Empty<AbstractMetadata>());
	}
}
