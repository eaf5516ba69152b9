using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.EventSourcing;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
  /// <summary>
  /// <para>
  /// A <see cref="AbstractCommand" /> that instructs that the alias being used by the given <see cref="UserId"/> should be cleared, if they have set an alias in the past
  /// using the <see cref="SetGroupAliasCommand"/>.
  /// </para>
  /// </summary>
  internal sealed class ClearGroupAliasCommand : AbstractCommand
  {
    /// <summary>
    /// <para>
    /// Default constructor to create a new <see cref="ClearGroupAliasCommand"/>.
    /// </para>
    /// </summary>
    /// <param name="userId">
    /// <para>The user ID whose alias should be cleared.</para>
    /// </param>
    /// <param name="requestId">
    /// <para>The ID of the request in which this command is occurring.</para>
    /// </param>
    public ClearGroupAliasCommand(
      String userId,
      String requestId)
      : base(requestId)
    {
      // RequestId is handled by the AbstractCommand base constructor; only the user ID is checked
      // here.
      AssertionHelper.NotNullOrEmpty(userId, "userId");

      this.UserId = userId;
    }

    //
    // ClearGroupAliasCommand (Properties)
    //
    /// <summary>
    /// <para>Gets the user ID whose alias should be cleared.</para>
    /// </summary>
    public String UserId { get; }

    //
    // Object (Overrides)
    //
    /// <see cref="Object.ToString()" />
    public override String ToString()
    {
      return "[" + nameof(ClearGroupAliasCommand) + ": " +
        "UserId='" + this.UserId + "', " +
        "RequestId='" + this.RequestId + "']";
    }
  }
}
