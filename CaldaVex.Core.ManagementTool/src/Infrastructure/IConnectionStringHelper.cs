namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	/// <summary>
	///     Describes a facility for managing connection strings.
	/// </summary>
	internal interface IConnectionStringHelper
	{
		/// <summary>
		///     Overrides the fields User, ID and Password in <paramref name="connectionString" /> with the supplied values.
		/// </summary>
		/// <param name="connectionString">A connection string containing User, ID and Password fields.</param>
		/// <param name="userName">The new username.</param>
		/// <param name="password">The new password.</param>
		/// <returns>
		///     A connection string with the fields User ID and Password replaced with <paramref name="userName" /> and
		///     <paramref name="password" />.
		/// </returns>
		/// <exception cref="InvalidConnectionStringException">The connection string does not have all of the fields User, ID and Password specified.</exception>
		/// <exception cref="AssertionException">One of <paramref name="connectionString" />, <paramref name="userName" /> or <paramref name="password" /> are <c>null</c>.</exception>
		string OverrideCredentials( string connectionString, string userName, string password );

		/// <summary>
		///     Adds integrated security to the supplied <paramref name="connectionString" />.
		/// </summary>
		/// <param name="connectionString">The connection string to add integrated security to.</param>
		/// <returns>A connection string with integrated security enabled.</returns>
		/// <exception cref="AssertionException"><paramref name="connectionString" /> is <c>null</c>.</exception>
		string AddIntegratedSecurity( string connectionString );
	}
}
