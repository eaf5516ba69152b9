using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	/// <summary>
	///     Provides a mechanism to access the Active Directory installation known by the current computer.
	/// </summary>
	internal interface IActiveDirectoryManager
	{
		/// <summary>
		///     Gets a collection of known forests by the current computer.
		/// </summary>
		/// <returns>A collection of known forests by the current computer. The collection will have no entries if the computer is not part of an Active Directory forest. Never <c>null</c>.</returns>
		IEnumerable<string> GetKnownForests();

		/// <summary>
		///     Gets a collection of known domains by the current computer.
		/// </summary>
		/// <returns>A collection of known domains by the current computer. The collection will have no entries if the computer is not part of an Active Directory domain. Never <c>null</c>.</returns>
		IEnumerable<string> GetKnownDomains();
	}
}
