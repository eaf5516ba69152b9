/*
 * Stands in for group preferences when groups are disabled. Every event accessor discards its
 * handler, so no group event is ever raised. Loading yields an empty collection, and each mutating
 * call throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal sealed class DisabledGroupPreferencesLoadSaveStrategy : IGroupPreferencesLoadSaveStrategy
    {
        public event EventHandler<GroupAddedEventArgs> GroupAdded
        {
            add { }
            remove { }
        }

        public event EventHandler<GroupRemovedEventArgs> GroupRemoved
        {
            add { }
            remove { }
        }

        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead
        {
            add { }
            remove { }
        }

        public void Dispose()
        {
        }

        public Task<IEnumerable<IGroupPreference>> LoadGroupsAsync(bool forceLatest)
        {
            // Returns an already-completed task holding a fresh empty Collection, whatever
            // forceLatest is.
            return Task.FromResult<IEnumerable<IGroupPreference>>(new Collection<IGroupPreference>());
        }

        public Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
        {
            // The exception is thrown synchronously by the call itself rather than stored in a
            // returned task, so it surfaces before any await; the same applies to
            // RemoveGroupsAsync and MarkAsReadAsync.
            throw new NotSupportedException("Adding groups is not supported by disabled groups. ");
        }

        public Task RemoveGroupsAsync(IEnumerable<string> groupIds)
        {
            throw new NotSupportedException("Removing groups is not supported by disabled groups. ");
        }

        public Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
        {
            throw new NotSupportedException("Marking groups as read is not supported by disabled groups. ");
        }
    }
}
