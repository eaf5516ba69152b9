using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Describes a chat capability and some form of support for it.
	/// </summary>
	[Flags]
	public enum ChatCapabilitySupport
	{
		/// <summary>
		/// No support for a capability.
		/// </summary>
		None = 0,
		/// <summary>
		/// Support for a capability within a private chat.
		/// </summary>
		Private = 1,
		/// <summary>
		/// Support for a capability within a group chat.
		/// </summary>
		Group = 2,
	}
}
