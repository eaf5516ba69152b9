using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by objects that obtain the address of a group chat pool.
	/// </summary>
	internal interface IGroupPoolAffinityAddressResolver : IDisposable
	{
		/// <summary>
		/// Asynchronously gets the address of the group chat pool to which the group
		/// chat with the given identifier is affine.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <returns>The group chat pool address.</returns>
		Task<string> GetPoolAddressAsync(string groupId);
	}
}
