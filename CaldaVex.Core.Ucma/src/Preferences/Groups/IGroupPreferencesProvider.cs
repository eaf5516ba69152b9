/*
 * Two interfaces with the same members, for loading group preferences and for adding groups,
 * removing them by id and marking them as read. Each change has a matching event. Groups are added
 * as saveable group preferences, while loads return group preferences. Both are disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal interface IGroupPreferencesProvider : IDisposable
    {
        event EventHandler<GroupAddedEventArgs> GroupAdded;
        event EventHandler<GroupRemovedEventArgs> GroupRemoved;
        event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;

        Task<IEnumerable<IGroupPreference>> LoadGroupsAsync(bool forceLatest);

        Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups);

        Task RemoveGroupsAsync(IEnumerable<string> groupIds);

        Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates);
    }

    /// <summary>
    /// The public strategy mirrors the internal provider member for member, so a provider can
    /// forward each call to it without reshaping it.
    /// </summary>
    public interface IGroupPreferencesLoadSaveStrategy : IDisposable
    {
        event EventHandler<GroupAddedEventArgs> GroupAdded;
        event EventHandler<GroupRemovedEventArgs> GroupRemoved;
        event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;

        Task<IEnumerable<IGroupPreference>> LoadGroupsAsync(bool forceLatest);

        Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups);

        Task RemoveGroupsAsync(IEnumerable<string> groupIds);

        Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates);
    }
}
