/*
 * Emits desktop contact list updates together with user updates for the contacts in that list.
 * When the desktop contacts change, it takes the contacts newly added by the first update response
 * and requests user info for them. It then merges the flushed responses with user updates for
 * those contacts. Synchronization does the same for the model's full contact list. A single-user
 * flush is limited to users the desktop contacts model holds.
 */
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class DesktopContactsSubscription : AbstractBaseSubscription
    {
        public DesktopContactsSubscription(IDesktopContactsModel desktopContactsModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
            AssertionHelper.NotNull(desktopContactsModel, "desktopContactsModel");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");

            this.desktopContactsModel = desktopContactsModel;
            this.userInfoManager = userInfoManager;
        }

        /// <summary>
        /// Reads the added contacts from the first DesktopContactsUpdateResponse that was flushed.
        /// If there is no such response, the null-conditional leaves addedContacts null.
        /// </summary>
        public override IEnumerable<IPersistentResponse> FlushDesktopContactsChangedResponses()
        {
            var flushedResponses = ResponseGenerator.FlushDesktopContactsUpdateResponses();

            var desktopContactsUpdateResponse =
                flushedResponses.OfType<DesktopContactsUpdateResponse>()
                    .FirstOrDefault();

            var addedContacts = desktopContactsUpdateResponse?.DesktopContactsUpdate.AddedContacts;

            // User info is requested before the user updates are flushed, and its return value is
            // ignored.
            userInfoManager.GetUserInfo(addedContacts);

            // Union removes responses that are equal under default equality, so a response present
            // in both sequences appears once.
            return flushedResponses.Union(ResponseGenerator.FlushUsersUpdateResponses(addedContacts, UserUpdateTypes));
        }

        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            // Users outside the desktop contact list produce no responses.
            if (desktopContactsModel.ContactExists(userId) == false)
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return ResponseGenerator.FlushUsersUpdateResponses(userId.ToEnumerable(), UserUpdateTypes);
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // The array is a snapshot, so GetUserInfo and the user-update flush receive exactly
            // the same contacts.
            var contacts = desktopContactsModel.GetContacts().ToArray();

            userInfoManager.GetUserInfo(contacts);

            // Concat keeps the desktop contacts responses ahead of the user updates and does not
            // remove duplicates.
            return ResponseGenerator.FlushDesktopContactsUpdateResponses().Concat(ResponseGenerator.FlushUsersUpdateResponses(contacts, UserUpdateTypes));
        }

        public override bool Equals(ISubscription other)
        {
            return other is DesktopContactsSubscription;
        }

        public override string ToString()
        {
            return "[Desktop Contacts Subscription]";
        }

        /// <summary>
        /// Holds the single element default(UserUpdateType) and is shared by every user-update
        /// flush in this class.
        /// </summary>
        private static readonly IEnumerable<UserUpdateType> UserUpdateTypes = EnumerableUtilities.CreateEnumerable(default(UserUpdateType));

        private readonly IDesktopContactsModel desktopContactsModel;
        private readonly IUserInfoManager userInfoManager;
    }
}
