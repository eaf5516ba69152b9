using System;
using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
  /// <summary>
  /// <para>
  /// The state required to track the current group alias values for this group.
  /// </para>
  /// </summary>
  internal sealed class GroupAliasAggregateState
  {
    /// <summary>
    /// <para>Constructor to create a <see cref="GroupAliasAggregateState"/>.</para>
    /// </summary>
    /// <param name="aliasesByUserId">
    /// <para>A dictionary to look up the current alias for a given user. When users do not have an alias set, they are not in this dictionary.</para>
    /// <para>The comparer used must be a case-insensitive comparer.</para>
    /// </param>
    /// <param name="userIdsByAlias">
    /// <para>A dictionary to map aliases to the user IDs currently using them in this group.</para>
    /// <para>The comparer used must be a case-insensitive comparer.</para>
    /// </param>
    public GroupAliasAggregateState(
      IReadOnlyDictionary<String, String> aliasesByUserId,
      IReadOnlyDictionary<String, String> userIdsByAlias)
    {
      // The two dictionaries must mirror each other: every user-to-alias entry must have a
      // matching alias-to-user entry. The reducer reads one map and then indexes the other and
      // relies on this, but the constructor does not check it.
      AssertionHelper.NotNull(aliasesByUserId, "aliasesByUserId");
      AssertionHelper.NotNull(userIdsByAlias, "userIdsByAlias");

      this.AliasesByUserId = aliasesByUserId;
      this.UserIdsByAlias = userIdsByAlias;
    }

    /// <summary>
    /// <para>
    /// A dictionary to look up the current alias for a given user. When users do not have an alias set, they are not in this dictionary.
    /// </para>
    /// <para>The comparer used must be a case-insensitive comparer.</para>
    /// </summary>
    public IReadOnlyDictionary<String, String> AliasesByUserId { get; }
    /// <summary>
    ///  <para>
    /// A dictionary to map aliases to the user IDs currently using them in this group.
    ///  </para>
    /// <para>The comparer used must be a case-insensitive comparer.</para>
    /// </summary>
    public IReadOnlyDictionary<String, String> UserIdsByAlias { get; }

    //
    // Object (Overrides)
    //
    /// <see cref="Object.ToString()" />
    public override String ToString()
    {
      return $"[Group Alias Aggregate State: Alias Count='{this.AliasesByUserId.Count}']";
    }
  }
}
