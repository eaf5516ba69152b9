/*
 * Maps each subscription identifier to a concrete subscription object by switching on its type.
 * Keyed types pass the identifier's metadata as the key, and each object gets the session model,
 * or the model collections it needs, plus the other shared dependencies. The four dependencies are
 * injected once, checked for null, and the same instances go into every subscription built here.
 * GetSubscriptions wraps the per-identifier GetSubscription in a deferred selection, so all type
 * mapping and metadata checks happen as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
	/// <summary>
	/// Builds the subscription object for each identifier, using the metadata as the chat, filter
	/// or user key, and wiring in the parts of the session model that each subscription needs.
	/// </summary>
	internal sealed class SubscriptionFactory : ISubscriptionFactory
	{
		/// <summary>
		/// Some subscriptions get this whole model and others get single collections from it. Those
		/// collection properties are read each time a subscription is built, not once in the
		/// constructor.
		/// </summary>
		private readonly ISessionModel sessionModel;
		/// <summary>
		/// Every case in GetSubscription passes this generator, so it is the one dependency all
		/// subscriptions share.
		/// </summary>
		private readonly IPersistentResponseGenerator responseGenerator;
		private readonly IUserInfoManager userInfoManager;
        /// <summary>
        /// Only five cases use this: AllGroupConversations, AllPrivateConversations, AllGroupInfo,
        /// AllMultipartyConversations and AllMultipartyChatInfo. AllHashtags and AllComposingStates
        /// are built without it.
        /// </summary>
        private readonly IChatTypeResolver chatTypeResolver;

        public SubscriptionFactory(ISessionModel sessionModel, IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, IChatTypeResolver chatTypeResolver)
		{
			// All four checks run before any field is set, so a null dependency fails construction
			// instead of failing later inside a subscription's constructor.
			AssertionHelper.NotNull(sessionModel, "sessionModel");
			AssertionHelper.NotNull(responseGenerator, "responseGenerator");
			AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");

            this.sessionModel = sessionModel;
			this.responseGenerator = responseGenerator;
			this.userInfoManager = userInfoManager;
		    this.chatTypeResolver = chatTypeResolver;
        }

		/// <summary>
		/// Selection is lazy. Each subscription object is created, and any invalid identifier
		/// throws, only when the result is enumerated. Enumerating twice creates new instances.
		/// </summary>
		public IEnumerable<ISubscription> GetSubscriptions(IEnumerable<SubscriptionIdentifier> subscriptionIdentifiers)
		{
			// Unlike the per-identifier checks, this one runs when the method is called. A null
			// sequence throws at once, while a sequence holding a null element throws only when
			// that element is reached.
			AssertionHelper.NotNull(subscriptionIdentifiers, "subscriptionIdentifiers");

			// Select keeps the input order and calls GetSubscription once per element on each
			// enumeration. Duplicate identifiers therefore produce separate objects unless the
			// caller removes them first.
			return subscriptionIdentifiers.Select(GetSubscription);
		}

        /// <summary>
        /// Metadata-keyed types reject null but accept an empty string. Types without a key ignore
        /// the metadata, including the empty string the inflator passes.
        /// </summary>
        private static void AssertMetadataNotNull(string metadata, SubscriptionType subscriptionType)
        {
            if (metadata == null)
            {
                // The type is formatted with its enum ToString, so for a null GroupInfo key the
                // message names 'GroupInfo'.
                throw new ArgumentException(string.Format("Cannot process subcription for subscription type '{0}' as no metadata was provided.", subscriptionType));
            }
        }

        private ISubscription GetSubscription(SubscriptionIdentifier identifier)
		{
			// This is where a null element of the input sequence is caught, in the middle of
			// enumeration.
			AssertionHelper.NotNull(identifier, "identifier");
            // The metadata is read for every identifier but used only in the keyed cases, which
            // check it first.
            string metadata = identifier.MetaData;

            // Every type the inflator can produce needs a case here. Some cases, such as the All*
            // types, Calls and UnreadCount, are reached only from identifiers passed in directly,
            // not from screen expansion.
            switch (identifier.SubscriptionType)
			{
                case SubscriptionType.Contacts:
                    // Contacts takes three separate collections (contacts, private chat states and
                    // users) instead of the whole session model.
                    return new ContactsSubscription(sessionModel.Contacts, this.sessionModel.PrivateChatStates, this.sessionModel.Users, this.responseGenerator);

                case SubscriptionType.GlobalPrivateChatState:
                    return new GlobalPrivateChatStateSubscription(this.responseGenerator);

                case SubscriptionType.DesktopContacts:
                    return new DesktopContactsSubscription(sessionModel.DesktopContacts, this.userInfoManager, this.responseGenerator);

                case SubscriptionType.DesktopGroups:
                    return new DesktopGroupsSubscription(sessionModel.DesktopGroups, this.responseGenerator);

                case SubscriptionType.FilterUnreadCount:
                    // The metadata check comes before construction in each keyed case, so a null
                    // key never reaches a subscription constructor.
                    AssertMetadataNotNull(metadata, SubscriptionType.FilterUnreadCount);
                    // Constructor argument order differs between cases. Here it is metadata,
                    // generator, model, while GroupInfo below takes metadata, two collections,
                    // user manager, then generator. A new case must follow its own constructor's
                    // signature.
                    return new FilterUnreadCountSubscription(metadata, this.responseGenerator, sessionModel);

                case SubscriptionType.GroupConversation:
                    AssertMetadataNotNull(metadata, SubscriptionType.GroupConversation);
                    return new GroupConversationSubscription(metadata, this.responseGenerator, this.userInfoManager, sessionModel);

                case SubscriptionType.GroupDirectory:
                    return new GroupDirectorySubscription(this.responseGenerator);

                case SubscriptionType.GroupInfo:
                    AssertMetadataNotNull(metadata, SubscriptionType.GroupInfo);
                    return new GroupInfoSubscription(metadata, this.sessionModel.Groups, this.sessionModel.GroupParticipants, this.userInfoManager, this.responseGenerator);

                case SubscriptionType.Groups:
                    return new GroupsSubscription(this.responseGenerator);

                case SubscriptionType.Favorites:
                    return new FavoritesSubscription(this.responseGenerator);

                case SubscriptionType.Hashtags:
                    AssertMetadataNotNull(metadata, SubscriptionType.Hashtags);
                    return new HashtagsSubscription(metadata, sessionModel.ConversationMessages, this.responseGenerator);

				case SubscriptionType.HistorySearch:
                    AssertMetadataNotNull(metadata, SubscriptionType.HistorySearch);
                    // HistorySearch uses the metadata as a search key and gets no session model
                    // data, only the user info manager and generator.
                    return new HistorySearchSubscription(metadata, this.userInfoManager, this.responseGenerator);

                case SubscriptionType.Filter:
                    AssertMetadataNotNull(metadata, SubscriptionType.Filter);
                    return new FilterSubscription(metadata, this.responseGenerator, this.userInfoManager, this.sessionModel);

                case SubscriptionType.PrivateConversation:
                    AssertMetadataNotNull(metadata, SubscriptionType.PrivateConversation);
                    return new PrivateConversationSubscription(metadata, this.responseGenerator, this.userInfoManager, this.sessionModel);

                case SubscriptionType.SpecificUser:
                    AssertMetadataNotNull(metadata, SubscriptionType.SpecificUser);
                    return new SpecificUserSubscription(metadata, this.userInfoManager, this.responseGenerator);

				// The enum names and class names do not always match. UnreadCount builds
				// GlobalConversationUnreadCountSubscription, UserInfo builds
				// SpecificUserInfoSubscription, and Calls builds AllCallsSubscription.
				case SubscriptionType.UnreadCount:
					return new GlobalConversationUnreadCountSubscription(this.responseGenerator, this.sessionModel);

				case SubscriptionType.ConversationMessagesSummary:
					return new ConversationMessagesSummarySubscription(this.sessionModel, this.userInfoManager, this.responseGenerator);

			    case SubscriptionType.UserInfo:
					AssertMetadataNotNull(metadata, SubscriptionType.UserInfo);
					// UserInfo and SpecificUser both take metadata, the user info manager and the
					// generator, but they build different classes. Keep the two cases distinct
					// when editing.
					return new SpecificUserInfoSubscription(metadata, this.userInfoManager, this.responseGenerator);

                case SubscriptionType.AllGroupConversations:
			        return new AllGroupConversationsSubscription(this.responseGenerator, this.userInfoManager, this.sessionModel, chatTypeResolver);

                case SubscriptionType.AllPrivateConversations:
                    return new AllPrivateConversationsSubscription(this.responseGenerator, this.userInfoManager, this.sessionModel, chatTypeResolver);

                case SubscriptionType.AllHashtags:
			        // AllHashtags reads both Groups and ConversationMessages, whereas the single
			        // Hashtags case gets only ConversationMessages.
			        return new AllHashtagsSubscription(this.sessionModel.Groups, this.sessionModel.ConversationMessages, this.responseGenerator);

				case SubscriptionType.AllGroupInfo:
					return new AllGroupInfoSubscription(this.sessionModel.Groups, this.sessionModel.GroupParticipants, this.userInfoManager, this.responseGenerator, this.chatTypeResolver);

				case SubscriptionType.MultipartyChats:
					return new MultipartyChatsSubscription(this.responseGenerator);

				case SubscriptionType.MultipartyConversation:
					AssertMetadataNotNull(metadata, SubscriptionType.MultipartyConversation);
					return new MultipartyConversationSubscription(metadata, this.responseGenerator, this.userInfoManager, this.sessionModel);

				case SubscriptionType.AllMultipartyConversations:
					return new AllMultipartyConversationsSubscription(this.responseGenerator, this.userInfoManager, this.sessionModel, chatTypeResolver);

				case SubscriptionType.MultipartyChatInfo:
					AssertMetadataNotNull(metadata, SubscriptionType.MultipartyChatInfo);
					return new MultipartyChatInfoSubscription(metadata, this.sessionModel.MultipartyChats, this.sessionModel.MultipartyChatParticipants, this.responseGenerator, this.userInfoManager);

				case SubscriptionType.AllMultipartyChatInfo:
					return new AllMultipartyChatInfoSubscription(this.sessionModel.MultipartyChats, this.sessionModel.MultipartyChatParticipants, this.responseGenerator, this.userInfoManager, this.chatTypeResolver);

				case SubscriptionType.AllComposingStates:
					// AllComposingStates takes the private chat states and the multiparty chats.
					// ConversationComposingStates below takes only its metadata key and the
					// generator.
					return new AllComposingStatesSubscription(this.responseGenerator, this.sessionModel.PrivateChatStates, this.sessionModel.MultipartyChats);

				case SubscriptionType.ConversationComposingStates:
					AssertMetadataNotNull(metadata, SubscriptionType.ConversationComposingStates);
					return new ConversationComposingStatesSubscription(metadata, this.responseGenerator);

				case SubscriptionType.Calls:
					return new AllCallsSubscription(this.responseGenerator, this.sessionModel.Calls);

				// An unmapped type throws during enumeration, not when GetSubscriptions is called,
				// so the caller may already have received earlier subscriptions from the same
				// sequence.
				default:
					// The identifier is formatted with its own ToString. The default also catches
					// any enum value that has no case above, including one added to the enum
					// later.
					throw new ArgumentException(string.Format("Could not convert unknown subscription identifier '{0}'.", identifier));
			}
		}
	}
}
