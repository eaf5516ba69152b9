/*
 * Keeps one group alias aggregate per group ID, created lazily the first time a group is queried
 * or written, and re-raises every aggregate's GroupAliasUpdated notification as this instance's
 * own event. Setting an alias turns a non-empty alias into a set command and a null or empty one
 * into a clear command, and converts aggregate failures into GroupAliasUpdateException with a
 * matching reason. Dispose is guarded by a one-shot flag: it removes each cached aggregate by
 * unsubscribing and disposing it, then disposes the factory. After disposal, public calls fail
 * through the flag, and a lookup that races with Dispose removes the aggregate it just added.
 */
namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Collaboration.EventSourcing;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    ///     Concrete implementation of <see cref="IGroupAliasServices" /> that makes use of the event sourcing infrastructure.
    /// </summary>
    /// <remarks>
    ///     This class is a fairly direct wrapper on top of the event sourcing infrastructure and as such derives its concurrency guarantees from it.
    /// </remarks>
    public sealed class GroupAliasServices : IGroupAliasServices
    {
        private readonly IGroupAliasAggregateFactory groupAliasAggregateFactory;
        /// <summary>
        /// Keys compare case-insensitively, so "GroupA" and "groupa" share a single aggregate and a
        /// single subscription.
        /// </summary>
        private readonly ConcurrentDictionary<string, IGroupAliasAggregate> groupAliasAggregatesById;

        /// <summary>
        /// Records whether Dispose has begun; public calls and the post-add recheck in
        /// GetOrAddGroupAliasAggregate both read it.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Group Alias Services");

        public GroupAliasServices(IGroupAliasAggregateFactory groupAliasAggregateFactory)
        {
            AssertionHelper.NotNull(groupAliasAggregateFactory, nameof(groupAliasAggregateFactory));

            this.groupAliasAggregateFactory = groupAliasAggregateFactory;
            groupAliasAggregatesById = new ConcurrentDictionary<string, IGroupAliasAggregate>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     Occurs when a group alias is updated.
        /// </summary>
        public event EventHandler<GroupAliasUpdatedEventArgs> GroupAliasUpdated;

        public void Dispose()
        {
            // When TrySet reports false, Dispose returns without doing anything, so only the first
            // call removes aggregates and disposes the factory.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            // Enumerating a ConcurrentDictionary while removing from it does not throw, so each
            // key seen here can be removed inside the loop.
            foreach (var groupAliasAggregate in groupAliasAggregatesById)
            {
                RemoveGroupAliasAggregate(groupAliasAggregate.Key);
            }

            // The factory is disposed only after every aggregate still cached has been
            // unsubscribed and disposed.
            groupAliasAggregateFactory.Dispose();
        }

        public Task<IReadOnlyDictionary<string, string>> GetGroupAliasesAsync(string groupId, IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(userIds, nameof(userIds));

            disposalFlag.AssertNotDisposed("Cannot get group alias as this instance has been disposed.");

            // Querying a group that has never been used creates and caches an aggregate for it, so
            // even reads add entries.
            var groupAliasAggregate = GetOrAddGroupAliasAggregate(groupId);

            Logger.Verbose("Handling group alias query for group '{0}' by fetching group aliases from existing aggregate '{1}'.", groupId, groupAliasAggregate);
            return groupAliasAggregate.GetGroupAliasesAsync(userIds);
        }

        public async Task<long> SetGroupAliasAsync(string groupId, string userId, string userAlias, string clientId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(userId, nameof(userId));
            disposalFlag.AssertNotDisposed("Cannot set group alias as this instance has been disposed.");

            var groupAliasAggregate = GetOrAddGroupAliasAggregate(groupId);

            Logger.Verbose("Setting group alias for user '{0}' in group '{1}' to '{2}' on obtained group alias aggregate '{3}' with client ID '{4}'.", userId, groupId, userAlias ?? "<none>", groupAliasAggregate, clientId ?? "<none>");

            try
            {
                // Null and empty aliases both clear: for example, "" is sent as
                // ClearGroupAliasCommand, never as SetGroupAliasCommand with an empty alias.
                if (!string.IsNullOrEmpty(userAlias))
                {
                    // CancellationToken.None means callers cannot cancel the command once it has
                    // been handed to the aggregate.
                    return await groupAliasAggregate.HandleAsync(new SetGroupAliasCommand(userAlias, userId, clientId), System.Threading.CancellationToken.None);
                }

                return await groupAliasAggregate.HandleAsync(new ClearGroupAliasCommand(userId, clientId), System.Threading.CancellationToken.None);
            }
            catch (AggregateOperationException aggregateOperationException)
            {
                // Only the Infrastructure reason keeps its meaning; every other aggregate failure
                // reason becomes Unknown. The original exception is kept as the inner exception in
                // both cases.
                switch (aggregateOperationException.FailureReason)
                {
                    case AggregateOperationFailureReason.Infrastructure:
                    {
                        throw new GroupAliasUpdateException("Cannot set alias '" + userAlias + "' for '" + userId + "' as infrastructure failed.", aggregateOperationException, GroupAliasUpdateFailureReason.Infrastructure);
                    }
                    default:
                    {
                        throw new GroupAliasUpdateException("Cannot set alias '" + userAlias + "' for '" + userId + "' as the an unexpected error occured.", aggregateOperationException, GroupAliasUpdateFailureReason.Unknown);
                    }
                }
            }
            catch (DomainStateViolationException<GroupAliasDomainStateViolationFailureReason> domainStateViolationException)
            {
                // AliasAlreadySet and AliasAlreadyInUse map one-to-one onto update failure
                // reasons, and any other domain violation becomes Unknown.
                switch (domainStateViolationException.FailureReason)
                {
                    case GroupAliasDomainStateViolationFailureReason.AliasAlreadySet:
                    {
                        throw new GroupAliasUpdateException("Cannot set alias '" + userAlias + "' for '" + userId + "' as the user is already using the alias.", domainStateViolationException, GroupAliasUpdateFailureReason.AliasAlreadySet);
                    }
                    case GroupAliasDomainStateViolationFailureReason.AliasAlreadyInUse:
                    {
                        throw new GroupAliasUpdateException("Cannot set alias '" + userAlias + "' for '" + userId + "' as the alias is taken by another user.", domainStateViolationException, GroupAliasUpdateFailureReason.AliasAlreadyInUse);
                    }
                    default:
                    {
                        throw new GroupAliasUpdateException("Cannot set alias '" + userAlias + "' for '" + userId + "' as the an unexpected error occured.", domainStateViolationException, GroupAliasUpdateFailureReason.Unknown);
                    }
                }
            }
        }

        private IGroupAliasAggregate GetOrAddGroupAliasAggregate(string groupId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));

            // A second disposal check is made here because this method is also the only path to
            // the cache; disposal after this check is handled by the recheck below.
            disposalFlag.AssertNotDisposed("Get group alias as this instance has been disposed.");

            var groupAliasAggregate = groupAliasAggregatesById.GetOrAdd(
                                                                        groupId,
                                                                        gId =>
                                                                        {
                                                                            Logger.Verbose("Creating group alias aggregate for group ID '{0}' as no group alias aggregate exists.", groupId);
                                                                            // The handler is registered before the aggregate is
                                                                            // stored, so its updates are already forwarded when
                                                                            // any caller first receives it.
                                                                            return CreateGroupAliasAggregate(groupId);
                                                                        },
                                                                        gar =>
                                                                        {
                                                                            gar.Dispose();
                                                                        });

            // If this instance was disposed after adding the group alias aggregate to the backing collection above we need to remove and clean it up otherwise it will continue to 
            // be used, this is because there is no way to synchronize the disposal of this instance with the addition operation.
            if (disposalFlag.IsSet)
            {
                // If Dispose ran between the earlier check and the GetOrAdd above, its loop may
                // have missed this entry, so it would stay subscribed and undisposed.
                Logger.Verbose("Removing and cleaning up group alias aggregate for group ID '{0}' as the group alias services have been disposed.", groupId);
                // Removing it here unsubscribes and disposes it; the assertion on the next line
                // then reports the disposal to the caller instead of returning the aggregate.
                RemoveGroupAliasAggregate(groupId);
                disposalFlag.AssertNotDisposed("Cannot set group alias as this instance has been disposed.");
            }

            return groupAliasAggregate;
        }

        private IGroupAliasAggregate CreateGroupAliasAggregate(string groupId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));

            var groupAliasAggregate = groupAliasAggregateFactory.Create(groupId);

            RegisterEventHandlers(groupAliasAggregate);
            return groupAliasAggregate;
        }

        private void RemoveGroupAliasAggregate(string groupId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));

            IGroupAliasAggregate removedGroupAliasAggregate;
            // TryRemove lets just one caller take a given entry, so Dispose's loop and the recheck
            // in GetOrAddGroupAliasAggregate cannot both dispose the same aggregate.
            if (!groupAliasAggregatesById.TryRemove(groupId, out removedGroupAliasAggregate))
            {
                Logger.Verbose("Abandoning removing group alias aggregate for group ID '{0}' as no group alias aggregate exists.", groupId);
                return;
            }

            Logger.Verbose("Removing and cleaning up group alias aggregate '{0}'.", removedGroupAliasAggregate);
            // Handlers are removed before Dispose, so the aggregate is no longer subscribed while
            // it is being disposed.
            UnregisterEventHandlers(removedGroupAliasAggregate);
            removedGroupAliasAggregate.Dispose();
        }

        private void RegisterEventHandlers(IGroupAliasAggregate groupAliasAggregate)
        {
            AssertionHelper.NotNull(groupAliasAggregate, nameof(groupAliasAggregate));
            groupAliasAggregate.GroupAliasUpdated += OnGroupAliasUpdated;
        }

        private void UnregisterEventHandlers(IGroupAliasAggregate groupAliasAggregate)
        {
            AssertionHelper.NotNull(groupAliasAggregate, nameof(groupAliasAggregate));
            groupAliasAggregate.GroupAliasUpdated -= OnGroupAliasUpdated;
        }

        private void OnGroupAliasUpdated(object sender, GroupAliasUpdatedEventArgs groupAliasUpdatedEventArgs)
        {
            Logger.Verbose("Handling notification of group alias update for user '{0}' in group '{1}' to '{2}' with version '{3}' by propagating the event.", groupAliasUpdatedEventArgs.UserId, groupAliasUpdatedEventArgs.GroupId, groupAliasUpdatedEventArgs.Alias ?? "<none>", groupAliasUpdatedEventArgs.Version);
            // The aggregate's event arguments are passed on unchanged, including GroupId, UserId,
            // Alias, Version and ClientId.
            this.SafeRaise(ref GroupAliasUpdated, groupAliasUpdatedEventArgs);
        }
    }
}
