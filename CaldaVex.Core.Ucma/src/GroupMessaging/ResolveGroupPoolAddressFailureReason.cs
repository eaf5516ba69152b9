namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Enumeration used to specify a reason the group pool address resolution process failed.
	/// </summary>
	public enum ResolveGroupPoolAddressFailureReason
	{
		/// <summary>
		/// The group chat pool for the specified group could not be found.
		/// </summary>
		PoolNotFound,

		/// <summary>
		/// The resolution failed for unknown reasons.
		/// </summary>
		Unknown
	}
}
