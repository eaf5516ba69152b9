/*
 * Turns each recognised alias command into exactly one V192 event without consulting the current
 * state. Conflict rules, such as an alias already in use, live in GroupAliasEventReducer, which
 * throws when the event is applied to state.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.EventSourcing;
using CaldaVex.Core.Collaboration.Connectors.GroupAlias.V192;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
  /// <summary>
  /// <para>The command policy to manage and validate the group alias aggregate's state.</para>
  /// </summary>
  internal sealed class GroupAliasCommandPolicy : ICommandPolicy<BaseGroupAliasEventData, GroupAliasAggregateState>
  {
    //
    // ICommandPolicy (Implementations)
    //
    /// <see cref="ICommandPolicy{TEvent,TState}.Handle(ICommand,TState)"/>.
    public IEnumerable<BaseGroupAliasEventData> Handle(
      ICommand command,
      GroupAliasAggregateState state)
    {
      AssertionHelper.NotNull(command, "command");

      switch (command)
      {
        // Alias comes before user ID in both the command and the event constructor.
        case SetGroupAliasCommand setGroupAliasCommand:
          return new V192SetGroupAliasEventData(
            setGroupAliasCommand.Alias,
            setGroupAliasCommand.UserId)
            .ToEnumerable();

        // Clearing needs only the user ID; the reducer looks up which alias to drop.
        case ClearGroupAliasCommand clearGroupAliasCommand:
          return new V192ClearGroupAliasEventData(
            clearGroupAliasCommand.UserId)
            .ToEnumerable();

        // Any other command type is rejected with an exception rather than ignored.
        default:
          throw new ArgumentException($"Unable to handle command in group alias command policy as the type '{command.GetType()}' was not recognized.");
      }
    }
  }
}
