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
	/// The notification preferences policy of Apple devices. Every unread count change is pushed, so
	/// that the badge stays right, but only changes the user's notification preferences find
	/// notifiable show an alert; incoming private and multiparty chats always alert.
	/// </summary>
	internal sealed class AppleNotificationPreferencesPolicy : INotificationPreferencesPolicy
	{
		private readonly ISessionModel sessionModel;

		/// <summary>
		/// Constructs a policy which will use the specified session model to determine preferences and filters.
		/// </summary>
		/// <param name="sessionModel">A model which defines the current preferences and filters.</param>
		public AppleNotificationPreferencesPolicy(ISessionModel sessionModel)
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

			// Every change is pushed so that the badge count on the device stays current; whether
			// it alerts is decided by the notification options.
			return true;
		}

		public PushNotificationOptionsBundle GetUnreadCountUpdatePushNotificationOptions(string conversationId, UnreadCountUpdate unreadCountUpdate)
		{
			AssertionHelper.NotNull(conversationId, nameof(conversationId));
			AssertionHelper.NotNull(unreadCountUpdate, nameof(unreadCountUpdate));

			return IsNotifiable(conversationId, unreadCountUpdate) ? alertNotificationOptionsBundle : silentNotificationOptionsBundle;
		}

		public PushNotificationOptionsBundle GetChatStateUpdateNotificationOptions(string conversationId)
		{
			AssertionHelper.NotNull(conversationId, nameof(conversationId));

			// Incoming chats always alert.
			return alertNotificationOptionsBundle;

			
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
		/// <summary>
		/// Whether the user's notification preferences make the change notifiable. With an unknown
		/// notification preferences model every change is notifiable.
		/// </summary>
		private bool IsNotifiable(string conversationId, UnreadCountUpdate unreadCountUpdate)
		{
			if (!(sessionModel.NotificationPreferences is IGenericNotificationPreferencesModel genericNotificationPreferencesModel))
			{
				Logger.Warn("Cannot determine unread count update notifiability as the notification preferences model is of unknown type '{0}'.", sessionModel.NotificationPreferences);
				return true;
			}

			IGenericNotifiablePolicy notifiablePolicy = genericNotificationPreferencesModel.GetNotifiablePolicy(conversationId);
			Logger.Verbose("Determining unread count update notifiability for conversation '{0}', alert '{1}', and matched filters '{2}' using notifiable policy '{3}'.", conversationId, unreadCountUpdate.TriggeredWithAlert, string.Join(", ", unreadCountUpdate.MatchedFilters), notifiablePolicy);
			return notifiablePolicy.IsNotifiable(unreadCountUpdate.TriggeredWithAlert, unreadCountUpdate.MatchedFilters);
		}

		private static readonly PushNotificationOptionsBundle alertNotificationOptionsBundle = new PushNotificationOptionsBundle(new Device.ApplePushNotificationOptions(true), Enumerable.Empty<AbstractMetadata>());

		private static readonly PushNotificationOptionsBundle silentNotificationOptionsBundle = new PushNotificationOptionsBundle(new Device.ApplePushNotificationOptions(false), Enumerable.Empty<AbstractMetadata>());
	}
}
