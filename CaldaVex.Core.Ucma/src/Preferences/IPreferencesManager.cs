/*
 * Single entry point for every kind of preference: dock, groups, invitations, contacts, filters
 * and custom preferences. It loads each kind with a forceLatest flag and offers the changes each
 * kind allows. It also raises one event for every change the separate contact, group, filter and
 * invitation interfaces report. Custom preferences go in and out as string dictionaries, so
 * several can be handled in one call. The manager is disposable, so its owner must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Preferences;
using ContactAddedEventArgs = CaldaVex.Core.Collaboration.Connectors.ContactAddedEventArgs;
using ContactRemovedEventArgs = CaldaVex.Core.Collaboration.Connectors.ContactRemovedEventArgs;
using FilterAddedEventArgs = CaldaVex.Core.Collaboration.Connectors.FilterAddedEventArgs;
using FilterRemovedEventArgs = CaldaVex.Core.Collaboration.Connectors.FilterRemovedEventArgs;
using FilterUpdatedEventArgs = CaldaVex.Core.Collaboration.Connectors.FilterUpdatedEventArgs;
using GroupAddedEventArgs = CaldaVex.Core.Collaboration.Connectors.GroupAddedEventArgs;
using GroupMarkedAsReadEventArgs = CaldaVex.Core.Collaboration.Connectors.GroupMarkedAsReadEventArgs;
using GroupRemovedEventArgs = CaldaVex.Core.Collaboration.Connectors.GroupRemovedEventArgs;
using InvitationMarkedAsReadEventArgs = CaldaVex.Core.Collaboration.Connectors.InvitationMarkedAsReadEventArgs;
using InvitationReceivedEventArgs = CaldaVex.Core.Collaboration.Connectors.InvitationReceivedEventArgs;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPreferencesManager : IDisposable
    {
        event EventHandler<ContactAddedEventArgs> ContactAdded;
        event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        event EventHandler<GroupAddedEventArgs> GroupAdded;
        event EventHandler<GroupRemovedEventArgs> GroupRemoved;
        event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;

        event EventHandler<FilterAddedEventArgs> FilterAdded;
        event EventHandler<FilterRemovedEventArgs> FilterRemoved;
        event EventHandler<FilterUpdatedEventArgs> FilterUpdated;

        event EventHandler<InvitationReceivedEventArgs> InvitationReceived;
        event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        /// <summary>
        /// Every loader takes forceLatest, which matches the flag on the loaders of the separate
        /// provider and strategy interfaces.
        /// </summary>
        Task<IDockStructure> LoadDockAsync(bool forceLatest);
        Task<IEnumerable<IGroupPreference>> LoadGroupPreferencesAsync(bool forceLatest);
        Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest);
        Task<IEnumerable<IContactPreference>> LoadContactPreferencesAsync(bool forceLatest);
        Task<IEnumerable<IFilterPreference>> LoadFilterPreferencesAsync(bool forceLatest);
        /// <summary>
        /// Takes the custom preference names to load and returns their values as a dictionary of
        /// name to value.
        /// </summary>
        Task<IDictionary<string, string>> LoadCustomPreferencesAsync(IEnumerable<string> preferences, bool forceLatest);

        Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups);
        Task RemoveGroupsAsync(IEnumerable<string> groupIds);
        Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates);
        /// <summary>
        /// Takes the id of the last invitation read, not a list of invitations.
        /// </summary>
        Task MarkInvitationsAsReadAsync(IInvitationId lastReadInvitationId);
        Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contacts);
        Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds);
        Task AddFiltersAsync(IEnumerable<IFilterPreference> filters);
        Task RemoveFiltersAsync(IEnumerable<string> filterIds);
        Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters);
        Task SaveDockAsync(IDockStructure dockStructure);
        /// <summary>
        /// Saves several custom preferences in one call, one entry per key and value.
        /// </summary>
        Task SaveCustomPreferencesAsync(IDictionary<string, string> preferences);
    }
}
