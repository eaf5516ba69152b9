/*
 * Folds set and clear alias events into an immutable GroupAliasAggregateState made of two
 * case-insensitive dictionaries that mirror each other, one from user ID to alias and one from
 * alias to user ID. Reduce dispatches on the event type and on whether any state exists yet; a
 * null state means no event has been reduced, so a set event creates the first pair and a clear
 * event creates an empty state. Otherwise the private helpers clone both dictionaries, change the
 * copies and return a new state, leaving the incoming one untouched. Conflicting set events throw
 * DomainStateViolationException instead of producing a state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.EventSourcing;
using CaldaVex.Core.Collaboration.Connectors.GroupAlias.V192;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
  /// <summary>
  /// <para>The reducer used by the <see cref="GroupAliasAggregate"/> to manage the <see cref="GroupAliasAggregateState"/>.</para>
  /// </summary>
  internal sealed class GroupAliasEventReducer : IReducer<BaseGroupAliasEventData, GroupAliasAggregateState>
  {
    //
    // IReducer (Implementations)
    //
    /// <see cref="IReducer{TEvent,TState}.Reduce(TEvent,TState)"/>.
    public GroupAliasAggregateState Reduce(
      BaseGroupAliasEventData newEvent,
      GroupAliasAggregateState state)
    {
      // state may be null; that means nothing has been reduced yet and is handled by the guarded
      // cases.
      AssertionHelper.NotNull(newEvent, "newEvent");

      switch (newEvent)
      {
        // The null-state cases must stay above the unguarded ones, since switch cases are tried in
        // order and the unguarded case would pass a null state into ReduceSetGroupAliasEvent.
        case V192SetGroupAliasEventData setGroupAliasEventData when state == null:
          Logger.Verbose(
            "Reducing event data '{0}' in group alias event reducer given no initial state by creating new initial state with alias '{1}' for user '{2}'.",
            setGroupAliasEventData,
            setGroupAliasEventData.Alias,
            setGroupAliasEventData.UserId);

          // First alias in the group: both dictionaries start with the single pair and use
          // case-insensitive comparers, as GroupAliasAggregateState requires.
          return new GroupAliasAggregateState(
            new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase)
            {
              {
                setGroupAliasEventData.UserId,
                setGroupAliasEventData.Alias
              }
            },
            new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase)
            {
              {
                setGroupAliasEventData.Alias,
                setGroupAliasEventData.UserId
              }
            });

        case V192SetGroupAliasEventData setGroupAliasEventData:
          return ReduceSetGroupAliasEvent(setGroupAliasEventData, state);

        case V192ClearGroupAliasEventData clearGroupAliasEventData when state == null:
          Logger.Verbose(
            "Reducing event data '{0}' in group alias event reducer given no initial state by creating empty group alias aggregate state.",
            clearGroupAliasEventData);

          // Clearing with no prior state is not an error; it yields an empty state so later events
          // have one to build on.
          return new GroupAliasAggregateState(
            new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase),
            new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase));

        case V192ClearGroupAliasEventData clearGroupAliasEventData:
          return ReduceClearGroupAliasEvent(clearGroupAliasEventData, state);

        default:
          // An event type the reducer does not know stops reduction with an exception.
          throw new ArgumentException($"Unable to handle reduce event in group alias event reducer as the type '{newEvent.GetType()}' was not recognized.");
      }
    }

    //
    // GroupAliasEventReducer (Methods)
    //
    /// <summary>
    /// <para>Reduces the event where a group alias was set.</para>
    /// </summary>
    /// <param name="setGroupAliasEventData">
    /// <para>The event that was generated.</para>
    /// </param>
    /// <param name="state">
    /// <para>The existing state that is used.</para>
    /// </param>
    /// <returns>
    /// <para>The new state that results from evaluating the set event within the context of the previous state.</para>
    /// </returns>
    private static GroupAliasAggregateState ReduceSetGroupAliasEvent(
      V192SetGroupAliasEventData setGroupAliasEventData,
      GroupAliasAggregateState state)
    {
      AssertionHelper.NotNull(setGroupAliasEventData, "setGroupAliasEventData");
      AssertionHelper.NotNull(setGroupAliasEventData, "setGroupAliasEventData");

      String targetAlias = setGroupAliasEventData.Alias;
      String targetUserId = setGroupAliasEventData.UserId;

      String targetUserCurrentAlias = null;

      // Alias lookup ignores case, so asking for 'Bob' finds the user holding 'bob'; when nothing
      // is found, currentTargetUserId stays null, which the check below depends on.
      if (state.UserIdsByAlias.TryGetValue(targetAlias, out String currentTargetUserId))
      {
        // Relies on the two dictionaries mirroring each other, so the holder found by alias has an
        // entry here.
        targetUserCurrentAlias = state.AliasesByUserId[currentTargetUserId];
      }

      if (currentTargetUserId != null)
      {
        // Same user: only an exact, case-sensitive repeat is rejected, so changing 'Bob' to 'bob'
        // for the user who holds 'Bob' goes through.
        if (currentTargetUserId.Equals(targetUserId, StringComparison.OrdinalIgnoreCase))
        {
          if (targetUserCurrentAlias.Equals(targetAlias, StringComparison.Ordinal))
          {
            throw new DomainStateViolationException<GroupAliasDomainStateViolationFailureReason>(
              $"Cannot set alias for user '{targetUserId}' to '{targetAlias}' as the user is already using the alias.",
              GroupAliasDomainStateViolationFailureReason.AliasAlreadySet);
          }
        }
        else
        {
          // Another user holds the alias in some casing, e.g. u2 asking for 'BOB' while u1 holds
          // 'bob'.
          throw new DomainStateViolationException<GroupAliasDomainStateViolationFailureReason>(
            $"Cannot set alias '{targetAlias}' as the alias is already in use by user '{currentTargetUserId}'.",
            GroupAliasDomainStateViolationFailureReason.AliasAlreadyInUse);
        }
      }

      // Clones are changed instead of the incoming dictionaries, so the previous state object is
      // never modified.
      Dictionary<String, String> newUserIdsByAlias = GroupAliasEventReducer.CloneDictionary(state.UserIdsByAlias);
      Dictionary<String, String> newAliasesByUserId = GroupAliasEventReducer.CloneDictionary(state.AliasesByUserId);

      if (state.AliasesByUserId.TryGetValue(targetUserId, out String targetUserExistingAlias))
      {
        Logger.Verbose(
          "Reducing event data '{0}' in group alias event reducer by updating alias from '{1}' to '{2}' for user '{3}' in group alias aggregate state.",
          setGroupAliasEventData,
          targetUserExistingAlias,
          targetAlias,
          targetUserId);

        // The old alias must be removed before Add, which throws on an existing key. Trace: u1
        // holds 'Bob' and the event sets 'bob'; Remove('Bob') drops the key, Add('bob', u1) then
        // succeeds, and u1 maps to 'bob'.
        newUserIdsByAlias.Remove(targetUserExistingAlias);
        newUserIdsByAlias.Add(targetAlias, targetUserId);
        newAliasesByUserId[targetUserId] = targetAlias;
      }
      else
      {
        Logger.Verbose(
          "Reducing event data '{0}' in group alias event reducer by creating new alias from '{1}' for user '{2}' in group alias aggregate state.",
          setGroupAliasEventData,
          targetAlias,
          targetUserId);

        // Neither Add can collide: the alias was found free above and the user has no entry yet.
        newUserIdsByAlias.Add(targetAlias, targetUserId);
        newAliasesByUserId.Add(targetUserId, targetAlias);
      }

      return new GroupAliasAggregateState(
        newAliasesByUserId,
        newUserIdsByAlias);
    }

    /// <summary>
    /// <para>Reduces the event where a group alias was cleared.</para>
    /// </summary>
    /// <param name="clearGroupAliasEventData">
    /// <para>The event that was generated.</para>
    /// </param>
    /// <param name="state">
    /// <para>The existing state that is used.</para>
    /// </param>
    /// <returns>
    /// <para>The new state that results from evaluating the clear event within the context of the previous state.</para>
    /// </returns>
    private static GroupAliasAggregateState ReduceClearGroupAliasEvent(
      V192ClearGroupAliasEventData clearGroupAliasEventData,
      GroupAliasAggregateState state)
    {
      AssertionHelper.NotNull(clearGroupAliasEventData, "clearGroupAliasEventData");
      AssertionHelper.NotNull(state, "state");

      string targetUserId = clearGroupAliasEventData.UserId;

      // A user without an alias leaves state untouched, so clearing twice is not an error.
      if (state.AliasesByUserId.TryGetValue(targetUserId, out String targetUserAlias))
      {
        Logger.Verbose(
          "Reducing event data '{0}' in group alias event reducer by clearing current alias '{1}' for user '{2}' in group alias aggregate state.",
          clearGroupAliasEventData,
          targetUserAlias,
          targetUserId);

        Dictionary<String, String> newUserIdsByAlias = GroupAliasEventReducer.CloneDictionary(state.UserIdsByAlias);
        Dictionary<String, String> newAliasesByUserId = GroupAliasEventReducer.CloneDictionary(state.AliasesByUserId);

        // Both directions are removed together to keep the dictionaries mirrored.
        newUserIdsByAlias.Remove(targetUserAlias);
        newAliasesByUserId.Remove(targetUserId);

        return new GroupAliasAggregateState(
          newAliasesByUserId,
          newUserIdsByAlias);
      }

      Logger.Verbose(
        "Reducing event data '{0}' in group alias event reducer by taking no action as the user '{1}' does not currently have an alias.",
        clearGroupAliasEventData,
        targetUserId);

      // Returns the same instance rather than a copy when nothing changes.
      return state;
    }

    private static Dictionary<String, String> CloneDictionary(
      IReadOnlyDictionary<String, String> dictionary)
    {
      AssertionHelper.NotNull(dictionary, "dictionary");

      // The copy uses OrdinalIgnoreCase itself, so lookups stay case-insensitive; a source that is
      // already case-insensitive cannot hold two keys that collide here.
      return dictionary.ToDictionary(
        kvp => kvp.Key,
        kvp => kvp.Value,
        StringComparer.OrdinalIgnoreCase);
    }
  }
}
