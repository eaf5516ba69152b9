using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;


namespace CaldaVex.Core.Ucma.Session
{
	/// <summary>
	/// Resolves a local endpoint application User-Agent SIP address instance.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Publication of a SIP address to this resolver does not mean that it is established, i.e.
	/// a local endpoint application User-Agent SIP address may be resolved without being ready for use.
	/// </para>
	/// </remarks>
	internal sealed class LocalUserIdResolver : AbstractDependencyResolver<String>, IUserIdPublisher
	{
		/// <summary>
		/// Sets the SIP address instance to resolve with.
		/// </summary>
		/// <value>
		/// The SIP address being resolved.
		/// </value>
		/// <exception cref="ArgumentNullException">
		/// value is <c>null</c>.
		/// </exception>
		public string UserId
		{
			set
			{
				// Setting is the only way to publish the user ID; this type adds no checks of its
				// own.
				Dependency = value;
			}
		}
	}
}
