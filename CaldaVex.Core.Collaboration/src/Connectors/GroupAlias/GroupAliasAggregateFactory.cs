/*
 * Builds group alias aggregates that share one events store, one event bus, one reducer and one
 * command policy, while each aggregate gets its own retry provider, initialization timer and
 * operation buffer. The constructor also sets up a single polling connection that reads the shared
 * events store on a schedule and is given the shared event bus. Disposing the factory disposes
 * that connection and the shared store, which every aggregate it created uses.
 */
using System;

using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.EventSourcing;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
  /// <summary>
  /// <para>A factory implementation of <see cref="IGroupAliasAggregateFactory"/> that creates <see cref="IGroupAliasAggregate"/> instances via event sourcing.</para>
  /// </summary>
  /// <seealso cref="GroupAliasAggregate"/>
  public sealed class GroupAliasAggregateFactory : IGroupAliasAggregateFactory
  {
    /// <summary>
    /// Step for the polling policy; its starting value and cap come from the constructor argument
    /// instead.
    /// </summary>
    private static readonly TimeSpan EventPollingRetardingSchedulePolicyStep = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Starting value, step and MaxTimeout of the policy each aggregate receives in Create: 1 s, 1
    /// s and 10 s.
    /// </summary>
    private static readonly TimeSpan EventAggregateInitializationRetardingSchedulePolicyDelay = TimeSpan.FromSeconds(1);
    private static readonly TimeSpan EventAggregateInitializationRetardingSchedulePolicyStep = TimeSpan.FromSeconds(1);
    private static readonly TimeSpan EventAggregateInitializationRetardingSchedulePolicyMaxTimeout = TimeSpan.FromSeconds(10);

    private readonly IEventsStore<BaseGroupAliasEventData> eventsStore;
    /// <summary>
    /// The reducer and command policy hold no fields, so one instance of each serves every
    /// aggregate this factory creates.
    /// </summary>
    private readonly IReducer<BaseGroupAliasEventData, GroupAliasAggregateState> reducer;
    private readonly ICommandPolicy<BaseGroupAliasEventData, GroupAliasAggregateState> commandPolicy;
    private readonly EventBus<BaseGroupAliasEventData> eventBus;
    private readonly IEventSourcePollingConnection eventSourcePollingConnection;

    /// <summary>
    /// <para>Default constructor to create a <see cref="GroupAliasAggregateFactory"/>.</para>
    /// </summary>
    /// <param name="eventsStore">
    /// <para>The <see cref="IEventsStore{T}"/> to use to push or pull alias events.</para>
    /// </param>
    /// <param name="eventBus">
    /// <para>The <see cref="EventBus{TAggregateEventData}"/> to use to receive alias change events.</para>
    /// </param>
    /// <param name="pollingConnectionInterval">
    /// <para>The <see cref="TimeSpan"/> at which the polling connection should attempt to query the events store.</para>
    /// </param>
    public GroupAliasAggregateFactory(
      IEventsStore<BaseGroupAliasEventData> eventsStore,
      EventBus<BaseGroupAliasEventData> eventBus,
      TimeSpan pollingConnectionInterval)
    {
      AssertionHelper.NotNull(eventsStore, "eventsStore");
      AssertionHelper.NotNull(eventBus, "eventBus");

      this.eventsStore = eventsStore;
      this.eventBus = eventBus;
      // Created here rather than injected, so every aggregate from this factory applies the same
      // alias rules.
      this.reducer = new GroupAliasEventReducer();
      this.commandPolicy = new GroupAliasCommandPolicy();

      // Policy for the polling connection: starts from pollingConnectionInterval with a 5-second
      // step and a MaxTimeout of twice the interval, e.g. an interval of 30 s gives a 60 s cap.
      RetardingSchedulingPolicy eventPollingConnectionSchedulingPolicy = new RetardingSchedulingPolicy(
        pollingConnectionInterval,
        GroupAliasAggregateFactory.EventPollingRetardingSchedulePolicyStep)
      {
        MaxTimeout = TimeUtilities.Multiply(
          pollingConnectionInterval,
          2)
      };

      // The same policy object drives both the timer and the connection.
      this.eventSourcePollingConnection = new EventSourcePollingConnection<BaseGroupAliasEventData>(
        this.eventsStore,
        this.eventBus,
        new SchedulerServiceScheduledTaskTimer(eventPollingConnectionSchedulingPolicy),
        eventPollingConnectionSchedulingPolicy);
    }

    //
    // IDisposable (Implementations)
    //
    /// <inheritdoc cref="IDisposable.Dispose" />
    public void Dispose()
    {
      // The connection reads from the events store, so it is disposed before the store.
      this.eventSourcePollingConnection.Dispose();
      // The factory owns the injected store: disposing the factory disposes it for every aggregate
      // it created.
      this.eventsStore.Dispose();
    }

    //
    // IGroupAliasAggregateFactory (Methods)
    //
    /// <see cref="IGroupAliasAggregateFactory.Create(String)" />
    public IGroupAliasAggregate Create(
      String aggregateId)
    {
      AssertionHelper.NotNullOrEmpty(aggregateId, "aggregateId");

      // A new policy object per call, so aggregates never share one initialization policy
      // instance.
      RetardingSchedulingPolicy eventAggregateInitializationSchedulingPolicy = new RetardingSchedulingPolicy(
        GroupAliasAggregateFactory.EventAggregateInitializationRetardingSchedulePolicyDelay,
        GroupAliasAggregateFactory.EventAggregateInitializationRetardingSchedulePolicyStep)
      {
        MaxTimeout = GroupAliasAggregateFactory.EventAggregateInitializationRetardingSchedulePolicyMaxTimeout
      };

      // Only the retry provider, timer and operation buffer are new per aggregate; the store,
      // reducer, command policy and bus are the shared factory instances.
      return new GroupAliasAggregate(
        aggregateId,
        this.eventsStore,
        this.reducer,
        this.commandPolicy,
        new ActionRetryProvider(20),
        new SchedulerServiceScheduledTaskTimer(eventAggregateInitializationSchedulingPolicy),
        this.eventBus,
        new MaxLimitAsyncOperationBuffer());
    }
  }
}
