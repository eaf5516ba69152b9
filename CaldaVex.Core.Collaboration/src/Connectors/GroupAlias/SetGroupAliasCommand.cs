using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.EventSourcing;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
  /// <summary>
  /// <para>
  /// A <see cref="AbstractCommand" /> that instructs that the given <see cref="Alias"/> should be set for the given <see cref="UserId"/>.
  /// </para>
  /// </summary>
  internal sealed class SetGroupAliasCommand : AbstractCommand
  {
    /// <summary>
    /// <para>
    /// Default constructor to create a new <see cref="SetGroupAliasCommand"/>.
    /// </para>
    /// </summary>
    /// <param name="alias">
    /// <para>The alias to set.</para>
    /// </param>
    /// <param name="userId">
    /// <para>The user ID whose alias should be set to the given <paramref name="alias"/>.</para>
    /// </param>
    /// <param name="requestId">
    /// <para>The ID of the request in which this command is occurring.</para>
    /// </param>
    public SetGroupAliasCommand(
      String alias,
      String userId,
      String requestId)
      : base(requestId)
    {
      // Empty aliases are refused here. Uniqueness is checked later, when the reducer applies the
      // event.
      AssertionHelper.NotNullOrEmpty(alias, "alias");
      AssertionHelper.NotNullOrEmpty(userId, "userId");

      this.Alias = alias;
      this.UserId = userId;
    }

    //
    // SetGroupAliasCommand (Properties)
    //
    /// <summary>
    /// <para>Gets the alias to set.</para>
    /// </summary>
    public String Alias { get; }

    /// <summary>
    /// <para>Gets the user ID whose alias should be set to the given <see cref="Alias"/>.</para>
    /// </summary>
    public String UserId { get; }

    //
    // Object (Overrides)
    //
    /// <see cref="Object.ToString()" />
    public override String ToString()
    {
      return "[" + nameof(SetGroupAliasCommand) + ": " +
        "Alias='" + this.Alias + "', " +
        "UserId='" + this.UserId + "', " +
        "RequestId='" + this.RequestId + "']";
    }
  }
}
