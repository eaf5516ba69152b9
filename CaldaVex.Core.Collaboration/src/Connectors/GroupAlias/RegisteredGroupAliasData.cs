using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
	/// <summary>
	/// Stores registered group alias data.
	/// </summary>
	internal sealed class RegisteredGroupAliasData
	{
		#region Fields
		/// <summary>
		/// Null is never allowed for the alias, either in the constructor or in the setter, but an
		/// empty string is accepted.
		/// </summary>
		private string alias;
		#endregion //Fields

		#region Constructors
		/// <summary>
		/// Constructs a new <see cref="RegisteredGroupAliasData"/> and initializes it to the specified <paramref name="alias"/>.
		/// </summary>
		/// <param name="alias">the alias</param>
		public RegisteredGroupAliasData(string alias)
		{
			AssertionHelper.NotNull(alias, nameof(alias));

			Alias = alias;
		}
		#endregion //Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the alias.
		/// </summary>
		/// <value>the alias</value>
		public string Alias
		{
			get
			{
				return alias;
			}
			set
			{
				AssertionHelper.NotNull(value, nameof(Alias));

				alias = value;
			}
		}
		#endregion //Properties
	}
}
