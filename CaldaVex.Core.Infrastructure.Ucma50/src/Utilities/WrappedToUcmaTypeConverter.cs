/*
 * Converts the program's wrapper types for instant messages, persistent-chat messages and queries,
 * conference settings, presence and message types into the matching Microsoft.Rtc (UCMA) types.
 * Every method is an extension method named ToUcma, so the compiler picks the overload from the
 * argument's type. Enum overloads map member by member by name and throw ArgumentException for any
 * value they do not list. Class overloads first check their argument with AssertionHelper.NotNull.
 * Some overloads call others, and no state is kept between calls.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Utilities {
	using System;
	using System.Linq;
	using System.Net.Mime;
	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat;
	using CaldaVex.Core.Ucma.Wrappers.Collaboration;
	using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
	using Microsoft.Rtc.Collaboration;
	using Microsoft.Rtc.Collaboration.Presence;
	using Microsoft.Rtc.Collaboration.PersistentChat;
	using Microsoft.Rtc.Signaling;
	using PersistentChat = Ucma.Wrappers.Collaboration.PersistentChat;

	internal static class WrappedToUcmaTypeConverter {
		/// <summary>
		/// Handles two concrete message types. A single-body message becomes a ContentDescription
		/// built from its content type and body bytes. A multipart message becomes a
		/// multipart/alternative tree with a plain-text part and an RTF part. Any other
		/// implementation of the interface throws ArgumentException, so a new implementation must
		/// be handled here too.
		/// </summary>
		public static ContentDescription ToUcma(this IWrappedOutboundInstantMessage outboundInstantMessage) {
			AssertionHelper.NotNull(outboundInstantMessage, "outboundInstantMessage");

			if (outboundInstantMessage is WrappedOutboundInstantMessage message)
				return new ContentDescription(message.ContentType, message.Message.ToArray());

			if (!(outboundInstantMessage is WrappedMultipartOutboundInstantMessage multipartMessage))
				throw new ArgumentException(
					$"Could not convert wrapped formatted outbound chat message since it was of the wrong type. it was {outboundInstantMessage.GetType()}");

			// Each child part gets its own fixed content type. ToArray turns the wrapper's message
			// content into the byte array the part's constructor takes.
			var mimePartContentDescription1 = new MimePartContentDescription(new ContentType("text/plain"),
				multipartMessage.TextMessage.ToArray());

			var mimePartContentDescription2 = new MimePartContentDescription(new ContentType("text/rtf"),
				multipartMessage.RtfMessage.ToArray());

			// The container part has a null body. Its content comes only from the two child parts
			// added below.
			var mimePartContentDescription3 = new MimePartContentDescription(new ContentType("multipart/alternative"), null);
			// Plain text is added before RTF. In multipart/alternative, parts are listed from
			// plainest to richest, so by that convention a receiver prefers the last part;
			// reordering these two Adds changes which body is preferred.
			mimePartContentDescription3.Add(mimePartContentDescription1);
			mimePartContentDescription3.Add(mimePartContentDescription2);

			return mimePartContentDescription3;
		}

		/// <summary>
		/// No fields are mapped here. The UCMA message is the one held in the wrapper's
		/// FormattedOutboundChatMessage property, so only a WrappedFormattedOutboundChatMessage can
		/// be converted and any other implementation throws.
		/// </summary>
		public static FormattedOutboundChatMessage ToUcma(
			this PersistentChat.IWrappedFormattedOutboundChatMessage wrappedFormattedOutboundChatMessage) {
			AssertionHelper.NotNull(wrappedFormattedOutboundChatMessage, "wrappedFormattedOutboundChatMessage");
			FormattedOutboundChatMessage formattedOutboundChatMessage;
			if (wrappedFormattedOutboundChatMessage is WrappedFormattedOutboundChatMessage chatMessage)
				formattedOutboundChatMessage = chatMessage.FormattedOutboundChatMessage;
			else
				throw new ArgumentException(
					$"Could not convert wrapped formatted outbound chat message since it was of the wrong type. Expected '{typeof(WrappedFormattedOutboundChatMessage)}' but was '{wrappedFormattedOutboundChatMessage.GetType()}'.");

			return formattedOutboundChatMessage;
		}

		/// <summary>
		/// Only Composing and Idle are mapped. Any other value, such as an integer cast to the
		/// enum, reaches the default branch and throws.
		/// </summary>
		public static ComposingState ToUcma(this WrappedComposingState wrappedComposingState) {
			switch (wrappedComposingState) {
				case WrappedComposingState.Composing:
					return ComposingState.Composing;
				case WrappedComposingState.Idle:
					return ComposingState.Idle;
				default:
					throw new ArgumentException(
						$"Cannot convert unrecognized wrapped composing state value '{wrappedComposingState}'.");
			}
		}

		/// <summary>
		/// The first constructor argument is always passed as null, so only Subject and Priority
		/// are carried over from the wrapper.
		/// </summary>
		public static ConversationProperties ToUcma(this WrappedConversationProperties wrappedConversationProperties) {
			AssertionHelper.NotNull(wrappedConversationProperties, "wrappedConversationProperties");
			return new ConversationProperties(null, wrappedConversationProperties.Subject,
				wrappedConversationProperties.Priority);
		}

		/// <summary>
		/// The three members map by name, not by numeric value. For example, Everyone maps to
		/// AutomaticLeaderAssignment.Everyone whatever number either enum gives it.
		/// </summary>
		public static AutomaticLeaderAssignment ToUcma(this WrappedAutomaticLeaderAssignment wrappedAutomaticLeaderAssignment) {
			switch (wrappedAutomaticLeaderAssignment) {
				case WrappedAutomaticLeaderAssignment.Disabled:
					return AutomaticLeaderAssignment.Disabled;
				case WrappedAutomaticLeaderAssignment.SameEnterprise:
					return AutomaticLeaderAssignment.SameEnterprise;
				case WrappedAutomaticLeaderAssignment.Everyone:
					return AutomaticLeaderAssignment.Everyone;
				default:
					throw new ArgumentException(
						$"Cannot convert unrecognized wrapped automatic leader assignment value '{wrappedAutomaticLeaderAssignment}'.");
			}
		}

		/// <summary>
		/// Five access levels are mapped one to one. For example, Invited maps to
		/// ConferenceAccessLevel.Invited. ConferenceJoinOptions conversion below depends on this
		/// overload.
		/// </summary>
		public static ConferenceAccessLevel ToUcma(this WrappedConferenceAccessLevel wrappedConferenceAccessLevel) {
			switch (wrappedConferenceAccessLevel) {
				case WrappedConferenceAccessLevel.None:
					return ConferenceAccessLevel.None;
				case WrappedConferenceAccessLevel.SameEnterprise:
					return ConferenceAccessLevel.SameEnterprise;
				case WrappedConferenceAccessLevel.Locked:
					return ConferenceAccessLevel.Locked;
				case WrappedConferenceAccessLevel.Invited:
					return ConferenceAccessLevel.Invited;
				case WrappedConferenceAccessLevel.Everyone:
					return ConferenceAccessLevel.Everyone;
				default:
					throw new ArgumentException(
						$"Cannot convert unrecognized wrapped conference access level value '{wrappedConferenceAccessLevel}'.");
			}
		}

		/// <summary>
		/// Only the two listed bypass values are mapped, and anything else throws.
		/// </summary>
		public static LobbyBypass ToUcma(this WrappedLobbyBypass wrappedLobbyBypass) {
			switch (wrappedLobbyBypass) {
				case WrappedLobbyBypass.Disabled:
					return LobbyBypass.Disabled;
				case WrappedLobbyBypass.EnabledForGatewayParticipants:
					return LobbyBypass.EnabledForGatewayParticipants;
				default:
					throw new ArgumentException(
						$"Cannot convert unrecognized wrapped lobby bypass value '{wrappedLobbyBypass}'.");
			}
		}

		/// <summary>
		/// The search string goes through the constructor and every other option through a property
		/// setter. The wrapper's SearchOrderReversed and SortOrderReversed are separate settings,
		/// and each goes to the property of the same name. StartingMessageId is assigned to the
		/// property spelled StartingMessageID. Dates and the result limit are passed through with
		/// no range check here.
		/// </summary>
		public static ChatHistoryQueryOptions ToUcma(
			this PersistentChat.WrappedChatHistoryQueryOptions wrappedChatHistoryQueryOptions) {
			AssertionHelper.NotNull(wrappedChatHistoryQueryOptions, "wrappedChatHistoryQueryOptions");
			var authors = wrappedChatHistoryQueryOptions.Authors;
			var dateBeginning = wrappedChatHistoryQueryOptions.DateBeginning;
			var dateEnding = wrappedChatHistoryQueryOptions.DateEnding;
			var caseSensitive = wrappedChatHistoryQueryOptions.MatchCaseSensitive;
			var exactPhrase = wrappedChatHistoryQueryOptions.MatchExactPhrase;
			var resultLimit = wrappedChatHistoryQueryOptions.ResultLimit;
			var orderReversed = wrappedChatHistoryQueryOptions.SearchOrderReversed;
			var searchString = wrappedChatHistoryQueryOptions.SearchString;
			var sortOrderReversed = wrappedChatHistoryQueryOptions.SortOrderReversed;
			var startingMessageId = wrappedChatHistoryQueryOptions.StartingMessageId;
			return new ChatHistoryQueryOptions(searchString) {
				Authors = authors,
				DateBeginning = dateBeginning,
				DateEnding = dateEnding,
				ResultLimit = resultLimit,
				SearchOrderReversed = orderReversed,
				SortOrderReversed = sortOrderReversed,
				StartingMessageID = startingMessageId,
				MatchCaseSensitive = caseSensitive,
				MatchExactPhrase = exactPhrase
			};
		}

		/// <summary>
		/// All six members are mapped, including Undefined, so Undefined does not throw. Only
		/// values outside the enum reach the default branch.
		/// </summary>
		public static ExpiryPolicy ToUcma(this WrappedExpiryPolicy wrappedExpiryPolicy) {
			switch (wrappedExpiryPolicy) {
				case WrappedExpiryPolicy.Endpoint:
					return ExpiryPolicy.Endpoint;
				case WrappedExpiryPolicy.Persistent:
					return ExpiryPolicy.Persistent;
				case WrappedExpiryPolicy.User:
					return ExpiryPolicy.User;
				case WrappedExpiryPolicy.Time:
					return ExpiryPolicy.Time;
				case WrappedExpiryPolicy.Custom:
					return ExpiryPolicy.Custom;
				case WrappedExpiryPolicy.Undefined:
					return ExpiryPolicy.Undefined;
				default:
					throw new ArgumentException(
						$"Cannot convert unrecognized wrapped expiry policy value '{wrappedExpiryPolicy}'.");
			}
		}

		/// <summary>
		/// This converter, and the presence state type and message type converters below, also pass
		/// the parameter name to ArgumentException, which the other enum converters do not.
		/// </summary>
		public static DeviceType ToUcma(this WrappedDeviceType wrappedDeviceType) {
			switch (wrappedDeviceType) {
				case WrappedDeviceType.Undefined:
					return DeviceType.Undefined;
				case WrappedDeviceType.Computer:
					return DeviceType.Computer;
				case WrappedDeviceType.DeskPhone:
					return DeviceType.DeskPhone;
				case WrappedDeviceType.Mobile:
					return DeviceType.Mobile;
				case WrappedDeviceType.Web:
					return DeviceType.Web;
				case WrappedDeviceType.Custom:
					return DeviceType.Custom;
				default:
					throw new ArgumentException($"Cannot convert unknown device type '{wrappedDeviceType}'.",
						nameof(wrappedDeviceType));
			}
		}

		/// <summary>
		/// Each custom token becomes a LocalizedString built from its Lcid and Value. An empty
		/// CustomTokens sequence gives an empty list. The activity token is set in the initializer,
		/// and the availability range is applied after construction by passing the wrapper's
		/// minimum and maximum to SetAvailabilityRange.
		/// </summary>
		public static PresenceActivity ToUcma(this IWrappedPresenceActivity presenceActivity) {
			AssertionHelper.NotNull(presenceActivity, "presenceActivity");
			var ucmaPresenceActivity = new PresenceActivity(
				presenceActivity.CustomTokens.Select(customToken =>
					new LocalizedString(customToken.Lcid, customToken.Value)).ToList()) {
				ActivityToken = presenceActivity.ActivityToken
			};
			ucmaPresenceActivity.SetAvailabilityRange(presenceActivity.MinimumAvailability,
				presenceActivity.MaximumAvailability);

			return ucmaPresenceActivity;
		}

		/// <summary>
		/// Seven state types are mapped by name, from Unknown to CalendarState.
		/// </summary>
		public static PresenceStateType ToUcma(this WrappedPresenceStateType wrappedPresenceStateType) {
			switch (wrappedPresenceStateType) {
				case WrappedPresenceStateType.Unknown:
					return PresenceStateType.Unknown;
				case WrappedPresenceStateType.AggregateState:
					return PresenceStateType.AggregateState;
				case WrappedPresenceStateType.AggregateEndpointState:
					return PresenceStateType.AggregateEndpointState;
				case WrappedPresenceStateType.UserState:
					return PresenceStateType.UserState;
				case WrappedPresenceStateType.PhoneState:
					return PresenceStateType.PhoneState;
				case WrappedPresenceStateType.EndpointState:
					return PresenceStateType.EndpointState;
				case WrappedPresenceStateType.CalendarState:
					return PresenceStateType.CalendarState;
				default:
					throw new ArgumentException($"Cannot convert unknown presence state type type '{wrappedPresenceStateType}'.",
						nameof(wrappedPresenceStateType));
			}
		}

		/// <summary>
		/// Only the response code is carried over into the UCMA decline options.
		/// </summary>
		public static ConferenceInvitationDeclineOptions ToUcma(
			this WrappedConferenceInvitationDeclineOptions options) {
			AssertionHelper.NotNull(options, "options");
			return new ConferenceInvitationDeclineOptions(options.ResponseCode);
		}

		/// <summary>
		/// Both nested conversions throw ArgumentException for unrecognized enum values, so a bad
		/// option fails before any ConferenceJoinOptions is returned. Properties not set here keep
		/// whatever default ConferenceJoinOptions gives them.
		/// </summary>
		public static ConferenceJoinOptions ToUcma(this WrappedConferenceJoinOptions options) {
			AssertionHelper.NotNull(options, "options");
			return new ConferenceJoinOptions {
				AdHocConferenceAccessLevel = options.AdHocConferenceAccessLevel.ToUcma(),
				AdHocConferenceAutomaticLeaderAssignment = options.AdHocConferenceAutomaticLeaderAssignment.ToUcma()
			};
		}

		/// <summary>
		/// Six SIP message kinds are mapped by name. For example, BeNotify maps to
		/// MessageType.BeNotify.
		/// </summary>
		public static MessageType ToUcma(this WrappedMessageType wrappedMessageType) {
			switch (wrappedMessageType) {
				case WrappedMessageType.Message:
					return MessageType.Message;
				case WrappedMessageType.Info:
					return MessageType.Info;
				case WrappedMessageType.Options:
					return MessageType.Options;
				case WrappedMessageType.BeNotify:
					return MessageType.BeNotify;
				case WrappedMessageType.Service:
					return MessageType.Service;
				case WrappedMessageType.Notify:
					return MessageType.Notify;
				default:
					throw new ArgumentException($"Cannot convert unknown message type '{wrappedMessageType}'.",
						nameof(wrappedMessageType));
			}
		}
	}
}
