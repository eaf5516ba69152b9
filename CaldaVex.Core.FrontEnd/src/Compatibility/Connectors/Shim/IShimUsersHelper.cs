/*
 * Covers the contact, user-lookup, presence and subscription calls of the legacy IConnector with
 * matching signatures. It also adds a settable AutoSubscribeUsers flag.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface IShimUsersHelper : IShimHelper, IDisposable
    {
        bool AutoSubscribeUsers { get; set; }

        void AddContact(string contactId);

        void RemoveContact(string contactId);

        void RequestUserInfo(IEnumerable<string> userIds);

        void RequestUserList(Dictionary<UserField, string> searchFilter, int start, int count, UserField sort, SortDirection dir);

        /// <summary>
        /// Returns a Task, whereas IConnector.ResetPresence returns void.
        /// </summary>
        Task ResetPresenceAsync();

        void SetPresence(PresenceStateDescriptionPair presence);

        void SetPresenceMessage(PresenceStateDescriptionPair presence);

        void SetPresenceNote(string presenceNote);

        void SubscribeUser(IEnumerable<string> userIds);
    }
}
