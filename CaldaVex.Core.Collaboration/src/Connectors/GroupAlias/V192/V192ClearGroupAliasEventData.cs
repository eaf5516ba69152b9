namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias.V192
{
	/// <summary>
	/// Describes a clear alias event.
	/// </summary>
	public sealed class V192ClearGroupAliasEventData : BaseGroupAliasEventData
	{
		#region Constructors
		/// <summary>
		/// Constructs a new <see cref="V192ClearGroupAliasEventData"/>.
		/// </summary>
		/// <param name="userId">the ID of the user associated with the alias</param>
		public V192ClearGroupAliasEventData(string userId) : base(userId)
		{
		}
		#endregion //Constructors

		#region Overrides
		/// <see cref="BaseGroupAliasEventData.ToString"/>
		public override string ToString()
		{
			// Only the user ID appears here because a clear event carries no alias.
			return $"[{nameof(V192ClearGroupAliasEventData)}: {nameof(UserId)}='{UserId}']";
		}
		#endregion //Overrides
	}
}
