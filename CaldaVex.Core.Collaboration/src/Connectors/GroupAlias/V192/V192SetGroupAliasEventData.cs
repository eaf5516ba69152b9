using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias.V192
{
	/// <summary>
	/// Describes a set alias event.
	/// </summary>
	public sealed class V192SetGroupAliasEventData : BaseGroupAliasEventData
	{
		#region Constructors
		/// <summary>
		/// Constructs a new <see cref="V192SetGroupAliasEventData"/>.
		/// </summary>
		/// <param name="alias">the alias</param>
		/// <param name="userId">the ID of the user associated with the alias</param>
		public V192SetGroupAliasEventData(string alias, string userId) : base(userId)
		{
			// This check rejects an empty user ID as well as null, whatever the base constructor
			// itself checks.
			AssertionHelper.NotNullOrEmpty(alias, nameof(alias));
			AssertionHelper.NotNullOrEmpty(userId, nameof(userId));

			Alias = alias;
		}
		#endregion //Constructors

		#region Properties
		/// <summary>
		/// Gets the alias.
		/// </summary>
		/// <value>the alias</value>
		public string Alias { get; }
		#endregion //Properties

		#region Overrides
		/// <see cref="BaseGroupAliasEventData.ToString"/>
		public override string ToString()
		{
			return $"[{nameof(V192SetGroupAliasEventData)}: {nameof(Alias)}='{Alias}', {nameof(UserId)}='{UserId}']";
		}
		#endregion //Overrides
	}
}
