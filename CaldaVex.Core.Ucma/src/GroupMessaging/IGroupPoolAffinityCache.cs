namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by objects that provide functionality for caching for group pool affinity.
	/// </summary>
	internal interface IGroupPoolAffinityCache
	{
		/// <summary>
		/// Gets the pool address for the given group.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <returns>The pool address of the given group.</returns>
		string GetPoolAddress(string groupId);

		/// <summary>
		/// Sets the pool address of the given group within the cache.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="poolAddress">The pool address of the group.</param>
		void SetPoolAddress(string groupId, string poolAddress);
	}
}
