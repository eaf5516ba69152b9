/*
 * Implements the group preferences load/save strategy by forwarding every member to one injected
 * IGroupPreferencesProvider, adding no logic of its own. Event subscriptions are attached directly
 * to the provider's events. Disposing the strategy disposes the provider, so the strategy owns the
 * provider's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal sealed class GroupPreferencesLoadSaveStrategy : IGroupPreferencesLoadSaveStrategy
    {
        private readonly IGroupPreferencesProvider groupPreferencesProvider;

        public GroupPreferencesLoadSaveStrategy(IGroupPreferencesProvider groupPreferencesProvider)
        {
            AssertionHelper.NotNull(groupPreferencesProvider, "groupPreferencesProvider");
            this.groupPreferencesProvider = groupPreferencesProvider;
        }

        /// <summary>
        /// Handlers are added to and removed from the provider's event, so the sender they receive
        /// is whatever the provider raises with, not this strategy.
        /// </summary>
        public event EventHandler<GroupAddedEventArgs> GroupAdded
        {
            add { this.groupPreferencesProvider.GroupAdded += value; }
            remove { this.groupPreferencesProvider.GroupAdded -= value; }
        }

        public event EventHandler<GroupRemovedEventArgs> GroupRemoved
        {
            add { this.groupPreferencesProvider.GroupRemoved += value; }
            remove { this.groupPreferencesProvider.GroupRemoved -= value; }
        }

        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead
        {
            add { this.groupPreferencesProvider.GroupMarkedAsRead += value; }
            remove { this.groupPreferencesProvider.GroupMarkedAsRead -= value; }
        }

        public void Dispose()
        {
            // The provider is disposed here, so it must not be shared with another owner that
            // still uses it after this strategy is disposed.
            this.groupPreferencesProvider.Dispose();
        }

        public Task<IEnumerable<IGroupPreference>> LoadGroupsAsync(bool forceLatest)
        {
            return this.groupPreferencesProvider.LoadGroupsAsync(forceLatest);
        }

        public Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
        {
            return this.groupPreferencesProvider.AddGroupsAsync(groups);
        }

        public Task RemoveGroupsAsync(IEnumerable<string> groupIds)
        {
            return this.groupPreferencesProvider.RemoveGroupsAsync(groupIds);
        }

        public Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
        {
            return this.groupPreferencesProvider.MarkAsReadAsync(updates);
        }
    }
}
