/*
 * Expands a subscription definition into the concrete subscription identifiers it stands for. An
 * identifier given directly passes through unchanged. A device screen identifier is mapped by its
 * screen type to a list of identifiers, keyed either by the screen's chat ID or, for whole-session
 * feeds, by an empty string. Each screen case appends its identifiers and then jumps to the
 * presence case, which returns the list, so the presence screen on its own yields an empty list.
 * Only the dock case consults the session model, and it reads the modalities and filter settings
 * at call time.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
	internal sealed class SubscriptionDefinitionInflator : ISubscriptionDefinitionInflator
	{
		/// <summary>
		/// Read only by the dock case, on each call, so the result follows the session's current
		/// modalities and filters.
		/// </summary>
		private readonly ISessionModel sessionModel;

		public SubscriptionDefinitionInflator(ISessionModel sessionModel)
		{
			AssertionHelper.NotNull(sessionModel, "sessionModel");

			this.sessionModel = sessionModel;
		}

		/// <summary>
		/// For a device screen each call builds a new list in insertion order, and duplicates are
		/// not removed here.
		/// </summary>
		public IEnumerable<SubscriptionIdentifier> InflateSubscriptionDefinition(ISubscriptionDefinition subscriptionDefinition)
		{
			AssertionHelper.NotNull(subscriptionDefinition, "subscriptionDefinition");

			// A definition that already is an identifier needs no expansion and is returned
			// wrapped as a sequence.
			if (subscriptionDefinition is SubscriptionIdentifier)
			{
				return ((SubscriptionIdentifier)subscriptionDefinition).ToEnumerable();
			}
            
            if (subscriptionDefinition is DeviceScreenIdentifier)
            {
                List<SubscriptionIdentifier> subscriptionIdentifiers = new List<SubscriptionIdentifier>();

                // The chat ID is read once and used as the key for every per-chat identifier
                // below, while screens with global feeds key them with an empty string instead.
                string conversationId = ((DeviceScreenIdentifier)subscriptionDefinition).ChatId;

                switch ((((DeviceScreenIdentifier)subscriptionDefinition)).ScreenType)
                {
                    // Example: a chat room conversation screen with ChatId "c1" yields Hashtags,
                    // HistorySearch and GroupConversation, each keyed "c1", in that order.
                    case DeviceScreenType.ChatRoomConversationScreen:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.ChatRoomConversationScreen);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.Hashtags, conversationId));
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.HistorySearch, conversationId));
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.GroupConversation, conversationId));
                        // C# forbids falling through between cases, so each case jumps to the
                        // presence case, which holds the single return.
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.Hashtags:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.Hashtags);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.Hashtags, conversationId));
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.HistorySearch:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.HistorySearch);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.HistorySearch, conversationId));
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.ChatRoomInfoScreen:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.ChatRoomInfoScreen);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.GroupInfo, conversationId));
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.MultipartyChatInfoScreen:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.MultipartyChatInfoScreen);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.MultipartyChatInfo, conversationId));
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.ConversationComposingStates, conversationId));
                        goto case DeviceScreenType.PresenceScreen;
                    // There is no chat ID check here, since the desktop feed is keyed by an empty
                    // string whatever ChatId holds.
                    case DeviceScreenType.ChatRoomsFromDesktopScreen:
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.DesktopGroups, string.Empty));
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.ContactsFromDesktopScreen:
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.DesktopContacts, string.Empty));
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.FilterScreen:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.FilterScreen);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.Filter, conversationId));
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.PrivateConversationScreen:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.PrivateConversationScreen);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.PrivateConversation, conversationId));
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.MultipartyConversationScreen:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.MultipartyConversationScreen);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.MultipartyConversation, conversationId));
                        goto case DeviceScreenType.PresenceScreen;
                    // The contacts feed is always added, but chat info is added only when the ID
                    // is neither null nor empty, so a null ChatId passes here without an
                    // exception.
                    case DeviceScreenType.InviteMultipartyChatUsersScreen:
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.Contacts, string.Empty));
                        // On creation of a new chat there is no valid chat ID and we don't need to subscribe to this
                        if (!String.IsNullOrEmpty(conversationId))
                        {
                            subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.MultipartyChatInfo, conversationId));
                        }

                        goto case DeviceScreenType.PresenceScreen;
                    // The chat ID must be present even though the groups feed is global, because
                    // the private conversation feed is keyed by it.
                    case DeviceScreenType.MoveIm:
                        AssertChatIdNotNull(conversationId, DeviceScreenType.MoveIm);
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.Groups, string.Empty));
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.PrivateConversation, conversationId));
                        goto case DeviceScreenType.PresenceScreen;
                    case DeviceScreenType.FavoritesScreen:
                        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.Favorites, string.Empty));
                        goto case DeviceScreenType.PresenceScreen;
					// Example: a session with only GroupChat and a stored MyMentions filter model
					// yields ConversationMessagesSummary, Groups, GroupDirectory and
					// FilterUnreadCount keyed by that filter's ID; with neither modality only the
					// summary is returned.
					case DeviceScreenType.Dock:
						subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.ConversationMessagesSummary, string.Empty));
						if (this.sessionModel.SupportedModalities.HasFlag(CaldaVex.Core.Collaboration.Connectors.SupportedModalities.InstantMessaging))
						{
							subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.AllComposingStates, string.Empty));
							subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.Contacts, string.Empty));
							subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.MultipartyChats, string.Empty));
						}
						if (this.sessionModel.SupportedModalities.HasFlag(CaldaVex.Core.Collaboration.Connectors.SupportedModalities.GroupChat))
						{
							subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.Groups, string.Empty));
						    subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.GroupDirectory, string.Empty));
						    // The unread count is keyed by the filter ID rather than a chat ID,
						    // and it is requested only if the filter settings hold a model for
						    // that filter.
						    if (this.sessionModel.FilterSettings.HasModel(WellKnownFilters.MyMentions.FilterId))
						    {
						        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.FilterUnreadCount, WellKnownFilters.MyMentions.FilterId));
						    }
						}
						goto case DeviceScreenType.PresenceScreen;
				    // Here the ChatId value serves as the key for the user info feed.
				    case DeviceScreenType.UserInfoScreen:
				        subscriptionIdentifiers.Add(new SubscriptionIdentifier(SubscriptionType.UserInfo, conversationId));
				        goto case DeviceScreenType.PresenceScreen;
                    // Reached directly it returns an empty list, and reached by jump it returns
                    // everything the earlier case added.
                    case DeviceScreenType.PresenceScreen:
                        return subscriptionIdentifiers;

                    // Any screen type without a case, including values outside the enum's named
                    // members, is rejected with the type in the message.
                    default:
                        throw new ArgumentException(string.Format("Could not get subscriptions for invalid screen type '{0}'.", ((DeviceScreenIdentifier)subscriptionDefinition).ScreenType));
                }
            }

            // Definitions of any other kind fall through both checks and are rejected, with the
            // message built from the definition's ToString.
            throw new ArgumentException(string.Format("Could not convert unknown subscription definition '{0}'.", subscriptionDefinition));
		}

        /// <summary>
        /// Only null is rejected, so an empty string passes and becomes the identifier's key.
        /// </summary>
        private static void AssertChatIdNotNull(string chatId, DeviceScreenType deviceScreenType )
        {
            if (chatId == null)
            {
                throw new ArgumentException(string.Format("Cannot process subcription for screen type '{0}' as no chat ID was provided.", deviceScreenType));
            }
        }
    }
}
