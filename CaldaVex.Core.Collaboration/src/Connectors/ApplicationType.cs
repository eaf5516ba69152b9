namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Describes an application type.
	/// </summary>
	public enum ApplicationType
	{
		/// <summary>
		/// User application.
		/// </summary>
		User,
		/// <summary>
		/// Agent application.
		/// </summary>
		Agent,
	}
}
