using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by providers that implement functionality for getting and
	/// setting the pool address for a given group chat for a given set of pool addresses.
	/// </summary>
	internal interface IGroupPoolAffinityCacheProvider
	{
		/// <summary>
		/// Gets the group pool affinity cache for the given pool addresses.
		/// </summary>
		/// <param name="poolAddresses">The pool addresses.</param>
		/// <returns>The group pool affinity cache for the given pool addresses.</returns>
		IGroupPoolAffinityCache GetGroupPoolAffinityCache(IEnumerable<Uri> poolAddresses);
	}
}
