/*
 * Provides user info subscriptions: an abstract base and two concrete forms, one for all known
 * users and one for a single user. Both base hooks rely on the subclass's SubscribedUserIds. On
 * synchronization the base registers those IDs with the user info manager and then flushes their
 * responses; on a user update it flushes only if that user is in the set. The all-users form
 * builds its set from contacts, private chat IDs and the local user, while the specific form holds
 * one fixed ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Contacts;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal abstract class AbstractUserInfoSubscription : AbstractBaseSubscription
    {
        /// <summary>
        /// Used only during synchronization, to register the subscribed IDs.
        /// </summary>
        private readonly IUserInfoManager userInfoManager;
        
        protected AbstractUserInfoSubscription(IUserInfoManager userInfoManager,
            IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");

            this.userInfoManager = userInfoManager;
        }

        protected abstract IEnumerable<string> SubscribedUserIds { get; }

        /// <summary>
        /// Matching ignores case: with "Alice" subscribed, an update for "alice" flushes, while a
        /// user outside the set gets an empty sequence.
        /// </summary>
        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            // Only flush responses if the user being updated is explicitly included for this subscription.
            return SubscribedUserIds.Contains(userId, StringComparer.OrdinalIgnoreCase)
                ? ResponseGenerator.FlushAllUserUpdateResponses(userId)
                : Enumerable.Empty<IPersistentResponse>();
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Registration comes before flushing, and SubscribedUserIds is read once for each
            // step, so the all-users form rebuilds its set twice per call.
            userInfoManager.Subscribe(SubscribedUserIds);
            // SelectMany is lazy: the per-user flushes run only when the caller enumerates the
            // result.
            return SubscribedUserIds.SelectMany(ResponseGenerator.FlushAllUserUpdateResponses);
        }
    }

    internal sealed class AllUserInfoSubscription : AbstractUserInfoSubscription
    {
        private readonly IContactsModel contactsModel;
        private readonly IPrivateChatStateModelCollection privateChatStateModelCollection;
        private readonly ISessionStateModel sessionStateModel;

        public AllUserInfoSubscription(ISessionStateModel sessionStateModel, IContactsModel contactsModel,
            IPrivateChatStateModelCollection privateChatStateModelCollection, IUserInfoManager userInfoManager,
            IPersistentResponseGenerator responseGenerator)
            : base(userInfoManager, responseGenerator)
        {
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
            AssertionHelper.NotNull(contactsModel, "contactsModel");
            AssertionHelper.NotNull(privateChatStateModelCollection, "privateChatStateModelCollection");

            this.sessionStateModel = sessionStateModel;
            this.contactsModel = contactsModel;
            this.privateChatStateModelCollection = privateChatStateModelCollection;
        }

        protected override IEnumerable<string> SubscribedUserIds
        {
            // All subscribed private chat participants are included in the presence collection because of synchronization requirements, and the
            // contacts list in order to track the presence of all known users.
            get
            {
                // Union removes exact duplicates, such as a contact who also has a private chat,
                // but compares case-sensitively, so IDs that differ only in case both stay in the
                // set.
                return contactsModel.GetContacts().Union(privateChatStateModelCollection.ModelIds)
                    .Union(EnumerableUtilities.ToEnumerable(sessionStateModel.LocalUserId));
            }
        }

        public override bool Equals(ISubscription other)
        {
            return other is AllUserInfoSubscription;
        }

        public override string ToString()
        {
            return "[All User Info Subscription]";
        }
    }

    internal sealed class SpecificUserInfoSubscription : AbstractUserInfoSubscription
    {
        /// <summary>
        /// Checked as non-empty in the constructor and used for equality and ToString.
        /// </summary>
        private readonly string subscribedUserId;
        
        public SpecificUserInfoSubscription(string subscribedUserId,
            IUserInfoManager userInfoManager,
            IPersistentResponseGenerator responseGenerator)
            : base(userInfoManager, responseGenerator)
        {
            AssertionHelper.NotNullOrEmpty(subscribedUserId, "subscribedUserId");
            
            this.subscribedUserId = subscribedUserId;
            // Stored as a one-element sequence so the base's Contains and SelectMany work on it
            // unchanged.
            SubscribedUserIds = EnumerableUtilities.ToEnumerable(this.subscribedUserId);
        }

        protected override IEnumerable<string> SubscribedUserIds { get; }

        public override bool Equals(ISubscription other)
        {
            var otherSubscription = other as SpecificUserInfoSubscription;
            // Equal when the user IDs match ordinally, ignoring case.
            return otherSubscription != null &&
                   subscribedUserId.Equals(otherSubscription.subscribedUserId, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return "[User Info Subscription: User ID='" + subscribedUserId + "']";
        }
    }
}
