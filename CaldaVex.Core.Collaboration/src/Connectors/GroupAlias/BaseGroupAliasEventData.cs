using System;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
  /// <summary>
  /// <para>
  /// <summary>A base class for all events that are raised by the group alias aggregate when events happen that change the current domain state of the aggregate.</summary>
  /// </para>
  /// </summary>
  /// <seealso cref="GroupAliasAggregate" />
  public abstract class BaseGroupAliasEventData
  {
    /// <summary>
    /// <para>Hidden constructor to create a <see cref="BaseGroupAliasEventData"/> event for when the group alias for a user has been updated.</para>
    /// </summary>
    /// <param name="userId">
    /// <para>The user ID of the user for whom the group alias has been updated.</para>
    /// </param>
    protected BaseGroupAliasEventData(
      String userId)
    {
      // Every alias event must identify a user, because the reducer uses UserId as a dictionary
      // key and a null key would throw there.
      AssertionHelper.NotNullOrEmpty(userId, "userId");

      this.UserId = userId;
    }

    //
    // BaseGroupAliasEventData (Properties)
    //
    /// <summary>
    /// <para>Gets the user ID of the user for whom the group alias has been updated.</para>
    /// </summary>
    public String UserId { get; }

    //
    // Object (Overrides)
    //
    /// <see cref="Object.ToString()" />
    public abstract override String ToString();
  }
}
