namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// System specific claim type URIs.
	/// </summary>
	public static class ClaimTypes
	{
		/// <summary>
		/// URI corresponding to the user ID claim.
		/// </summary>
		public const string UserId = "http://schemas.zalvono.com/identity/claims/userid";
		/// <summary>
		/// URI corresponding to the agent ID claim.
		/// </summary>
		public const string AgentId = "http://schemas.zalvono.com/identity/claims/agentid";
	}
}
