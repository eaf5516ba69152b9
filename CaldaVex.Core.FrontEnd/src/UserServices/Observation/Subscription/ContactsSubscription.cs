/*
 * Emits user-update responses for contacts and for users that have private chat state. The watched
 * set is the contacts model's contacts plus the IDs from the private chat state collection that
 * the users model reports as existing. The set is rebuilt from those models each time it is read.
 * A single-user flush runs only when that user is in the set. Synchronization and contacts changes
 * flush updates for the whole set. Every flush asks the shared response generator for the same
 * four update types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Contacts;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class ContactsSubscription : AbstractBaseSubscription
    {
        public ContactsSubscription(IContactsModel contactsModel, IModelCollection<IPrivateChatStateModel> conversationStateModelCollection, IUserModelCollection usersModel, IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
            // Fails fast on any missing dependency. The response generator has already reached the
            // base constructor by the time it is checked here.
            AssertionHelper.NotNull(contactsModel, "contactsModel");
            AssertionHelper.NotNull(conversationStateModelCollection, "conversationStateModelCollection");
            AssertionHelper.NotNull(usersModel, "usersModel");
            AssertionHelper.NotNull(responseGenerator, "responseGenerator");

            this.contactsModel = contactsModel;
            this.conversationStateModelCollection = conversationStateModelCollection;
            this.usersModel = usersModel;
        }

        /// <summary>
        /// Recomputed on every enumeration, so it always reflects the current models. Chat IDs
        /// whose user is unknown are dropped. Duplicates are removed ignoring case: contact "Ann"
        /// and chat ID "ann" give one entry, and the first one seen ("Ann") is kept.
        /// </summary>
        private IEnumerable<string> ContactsAndTemporaryConversationUsers
        {
            get
            {
                return
                    contactsModel.GetContacts()
                        .Concat(conversationStateModelCollection.ModelIds.Where(usersModel.UserExists))
                        .Distinct(StringComparer.OrdinalIgnoreCase);
            }
        }

        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            // Case-insensitive membership test that stops at the first match. For a user outside
            // the set, including a null ID, the generator is not called and nothing is returned.
            if (ContactsAndTemporaryConversationUsers.Any(contactId => contactId.Equals(userId, StringComparison.OrdinalIgnoreCase)) == false)
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return ResponseGenerator.FlushUsersUpdateResponses(userId.ToEnumerable(), UserUpdateTypes);
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return ResponseGenerator.FlushUsersUpdateResponses(ContactsAndTemporaryConversationUsers, UserUpdateTypes);
        }

        /// <summary>
        /// Same result as synchronization: a change to contacts can add or remove users, so the
        /// whole current set is flushed again.
        /// </summary>
        public override IEnumerable<IPersistentResponse> FlushContactsUpdateResponses()
        {
            return ResponseGenerator.FlushUsersUpdateResponses(ContactsAndTemporaryConversationUsers, UserUpdateTypes);
        }

        /// <summary>
        /// Equality depends only on the type, so any two instances count as the same subscription
        /// whatever models they hold.
        /// </summary>
        public override bool Equals(ISubscription other)
        {
            return other is ContactsSubscription;
        }

        public override string ToString()
        {
            return "[Contacts Subscription]";
        }

        /// <summary>
        /// Shared by all three flush paths: display name, presence, enabled state and photo URL
        /// updates.
        /// </summary>
        private static readonly IEnumerable<UserUpdateType> UserUpdateTypes = EnumerableUtilities.CreateEnumerable(
            UserUpdateType.DisplayNameUpdate,
            UserUpdateType.PresenceUpdate,
            UserUpdateType.EnabledUpdate,
            UserUpdateType.PhotoUrlUpdate);

        private readonly IContactsModel contactsModel;
        private readonly IModelCollection<IPrivateChatStateModel> conversationStateModelCollection;
        private readonly IUserModelCollection usersModel;
    }
}
