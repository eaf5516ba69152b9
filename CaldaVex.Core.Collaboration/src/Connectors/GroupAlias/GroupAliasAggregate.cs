using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;

using CaldaVex.Core.Collaboration.Connectors.GroupAlias.V192;
using CaldaVex.Core.Collaboration.EventSourcing;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
  /// <summary>
  /// <para>An event sourcing-based aggregate which manages aliasing for the group who this aggregate represents.</para>
  /// </summary>
  internal sealed class GroupAliasAggregate : AbstractAggregate<BaseGroupAliasEventData, GroupAliasAggregateState, GroupAliasDomainStateViolationFailureReason>, IGroupAliasAggregate
  {
    /// <summary>
    /// <para>Creates a new <see cref="GroupAliasAggregate"/>.</para>
    /// </summary>
    /// <param name="id">
    /// <para>The ID of the sharing destination which this aggregate represents.</para>
    /// </param>
    /// <param name="eventsStore">
    /// <para>The <see cref="IEventsStore{TEvent}"/> that contains the series of events belonging to the aggregate that will reconstitute it.</para>
    /// </param>
    /// <param name="reducer">
    /// <para>The <see cref="IReducer{TEvent,TState}"/> that this aggregate will use to reduce events into the <see cref="GroupAliasAggregateState"/>.</para>
    /// </param>
    /// <param name="commandPolicy">
    /// <para>The <see cref="ICommandPolicy{TEvent,TState}"/> that this aggregate will use to convert <see cref="ICommand"/>s into events if they are valid.</para>
    /// </param>
    /// <param name="actionRetryProvider">
    /// <para>The <see cref="IActionRetryProvider"/> to use when sending the committed events to the aggregate.</para>
    /// </param>
    /// <param name="scheduledTaskTimer">
    /// <para>The <see cref="IScheduledTaskTimer"/> to use when checking if the state is set.</para>
    /// </param>
    /// <param name="eventBus">
    /// <para>The <see cref="IEventSource{TEvent}"/>, representing the event bus, to use to subscribe to any events for this specific aggregate that may come in.</para>
    /// </param>
    /// <param name="asyncOperationBuffer">
    /// <para>The <see cref="ISimpleAsyncOperationBuffer"/> to maintain limits on the number of running asynchronous operations to prevent system exhaustion.</para>
    /// </param>
    public GroupAliasAggregate(
      String id,
      IEventsStore<BaseGroupAliasEventData> eventsStore,
      IReducer<BaseGroupAliasEventData, GroupAliasAggregateState> reducer,
      ICommandPolicy<BaseGroupAliasEventData, GroupAliasAggregateState> commandPolicy,
      IActionRetryProvider actionRetryProvider,
      IScheduledTaskTimer scheduledTaskTimer,
      IEventSource<BaseGroupAliasEventData> eventBus,
      ISimpleAsyncOperationBuffer asyncOperationBuffer)
      : base(id, eventsStore, reducer, commandPolicy, eventBus, actionRetryProvider, scheduledTaskTimer, asyncOperationBuffer)
    {
    }

    /// <see cref="IGroupAliasAggregate.GroupAliasUpdated" />
    public event EventHandler<GroupAliasUpdatedEventArgs> GroupAliasUpdated;

    //
    // IGroupAliasAggregate (Methods)
    //
    /// <see cref="IGroupAliasAggregate.GetGroupAliasesAsync(IEnumerable{String})" />
    public async Task<IReadOnlyDictionary<String, String>> GetGroupAliasesAsync(
      IEnumerable<String> userIds)
    {
      // Only null is rejected, so an empty sequence is allowed and gives an empty result.
      AssertionHelper.NotNull(userIds, "userIds");

      // This check comes before any state is loaded, so a disposed aggregate fails fast instead of
      // waiting on state.
      this.DisposalFlag.AssertNotDisposed("Cannot get group aliases for group alias aggregate '" + this.Id + "' as this instance has been disposed.");

      GroupAliasAggregateState state = await this.GetStateAsync();

      // A null state means no events have been reduced yet. No user has an alias then, so an empty
      // result is returned instead of null.
      if (state == null)
        return new Dictionary<String, String>();

      // The result uses the same case-insensitive comparer as the state, so a caller can look up
      // an ID in any casing.
      Dictionary<String, String> foundAliases = new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase);

      foreach (String userId in userIds)
      {
        // Users without an alias are left out of the result rather than mapped to null. Duplicate
        // IDs in the input overwrite the same entry.
        if (state.AliasesByUserId.TryGetValue(userId, out String foundAlias))
        {
          foundAliases[userId] = foundAlias;
        }
      }

      return foundAliases;
    }

    //
    // AbstractAggregate (Overrides)
    //
    /// <see cref="AbstractAggregate{TEvent,TState,TDomainViolationEnum}.HandleCommittedEvent(AggregateEvent{TEvent})" />
    protected override void HandleCommittedEvent(
      AggregateEvent<BaseGroupAliasEventData> committedEvent)
    {
      AssertionHelper.NotNull(committedEvent, "committedEvent");

      // Every event type produced by GroupAliasCommandPolicy needs a case here; a new event type
      // that is not added falls through to the default case and throws.
      switch (committedEvent.AggregateEventData)
      {
        case V192SetGroupAliasEventData v192SetGroupAliasEventData:
          Logger.Info(
            "Group alias for user '{0}' in group '{1}' has been set as '{2}'. The generated event was '{3}'.",
            v192SetGroupAliasEventData.UserId,
            this.Id,
            v192SetGroupAliasEventData.Alias,
            committedEvent);

          // Listeners receive the alias together with the committed event's ID, so they can match
          // the notification to the event that caused it.
          EventUtilities.SafeRaise(
            this,
            ref this.GroupAliasUpdated,
            new GroupAliasUpdatedEventArgs(
              this.Id,
              v192SetGroupAliasEventData.UserId,
              v192SetGroupAliasEventData.Alias,
              committedEvent.EventId,
              committedEvent.RequestId));
          break;

        case V192ClearGroupAliasEventData v192ClearGroupAliasEventData:
          Logger.Info(
            "Group alias for user '{0}' in group '{1}' has been cleared. The generated event was '{2}'.",
            v192ClearGroupAliasEventData.UserId,
            this.Id,
            committedEvent);

          // A clear is announced as an update with a null alias; listeners should treat null as
          // "no alias" rather than as a missing value.
          EventUtilities.SafeRaise(
            this,
            ref this.GroupAliasUpdated,
            new GroupAliasUpdatedEventArgs(
              this.Id,
              v192ClearGroupAliasEventData.UserId,
              null,
              committedEvent.EventId,
              committedEvent.RequestId));
          break;

        default:
          // The message reports the type of the wrapper AggregateEvent, not the type of the
          // unrecognized event data.
          throw new ArgumentException($"Unable to handle committed event in group alias aggregate as the type '{committedEvent.GetType()}' was not recognized.");
      }
    }
  }
}
