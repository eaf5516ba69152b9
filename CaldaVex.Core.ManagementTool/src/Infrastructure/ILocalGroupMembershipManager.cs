using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	/// <summary>
	///     Facility for querying membership and manipulating groups on a local Windows installation using WinNT
	///     ADSI provider.
	/// </summary>
	internal interface ILocalGroupMembershipManager
	{
		/// <summary>
		///     Checks if the supplied account is a member of the local group called "Performance Log Users".
		/// </summary>
		/// <param name="windowsAccount">The account to check.</param>
		/// <returns><c>true</c> if the user is in the local "Performance Log Users" group, otherwise <c>false</c>.</returns>
		/// <exception cref="GroupMembershipException">The group membership status could not be checked for an unknown reason.</exception>
		/// <exception cref="AssertionException"><paramref name="windowsAccount" /> is <c>null</c>.</exception>
		bool IsInLocalPerformanceLogUsersGroup( IWindowsAccount windowsAccount );

		/// <summary>
		///     Adds the supplied account to the local group called "Performance Log Users".
		/// </summary>
		/// <param name="windowsAccount">The account to add.</param>
		/// <exception cref="GroupMembershipException">
		///     The group membership status could not be checked, or the account could not be
		///     added to the local group for an unknown reason.
		/// </exception>
		/// <exception cref="AssertionException"><paramref name="windowsAccount" /> is <c>null</c>.</exception>
		void AddToLocalPerformanceLogUsersGroup( IWindowsAccount windowsAccount );
	}
}
