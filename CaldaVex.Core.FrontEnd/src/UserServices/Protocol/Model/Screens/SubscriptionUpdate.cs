using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens
{
  /// <summary>
  /// A subscription update.
  /// </summary>
  public sealed class SubscriptionUpdate
  {
    /// <summary>
    /// Added and removed must be non-null; empty sequences are accepted.
    /// </summary>
    public SubscriptionUpdate(IEnumerable<ISubscriptionDefinition> added, IEnumerable<ISubscriptionDefinition> removed, bool clear)
    {
      AssertionHelper.NotNull(added, "added");
      AssertionHelper.NotNull(removed, "removed");

      this.Added = added;
      this.Removed = removed;
      // When true, the existing subscription list is cleared before the additions apply.
      this.Clear = clear;
    }

    /// <summary>
    /// Gets the added subscription definitions.
    /// </summary>
    public IEnumerable<ISubscriptionDefinition> Added { get; }

    /// <summary>
    /// Gets the removed subscription definitions.
    /// </summary>
    public IEnumerable<ISubscriptionDefinition> Removed { get; }

    /// <summary>
    /// Gets a value indicating that the subscription list should be cleared before adding any new definitions.
    /// </summary>
    public bool Clear { get; }

    public override string ToString()
    {
      // Count() enumerates both sequences, so a lazy source runs again here.
      return $"[SubscriptionUpdate, Added Count='{this.Added.Count()}', Removed Count='{this.Removed.Count()}', Clear='{this.Clear}']";
    }
  }
}
