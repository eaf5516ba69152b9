/*
 * Checks and changes whether a Windows account belongs to the local performance log users group,
 * which is identified by a well-known security identifier rather than a group name. Each call is
 * passed to the injected group utilities, and any LocalGroupManagementException is rethrown as a
 * LocalGroupMembershipManagementException that names the account and keeps the original as the
 * inner exception.
 */
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	/// <summary>
	/// Manages local group membership.
	/// </summary>
	internal sealed class LocalGroupMembershipManager : ILocalGroupMembershipManager
	{
		public LocalGroupMembershipManager(ILocalGroupManagementUtilities localGroupManagementUtilities)
		{
			// The utilities are the only dependency, so a null argument is rejected here rather
			// than failing on the first membership call.
			AssertionHelper.NotNull(localGroupManagementUtilities, nameof(localGroupManagementUtilities));

			this.localGroupManagementUtilities = localGroupManagementUtilities;
		}

		public bool IsInLocalPerformanceLogUsersGroup(IWindowsAccount windowsAccount)
		{
			AssertionHelper.NotNull(windowsAccount, nameof(windowsAccount));

			try
			{
				return this.localGroupManagementUtilities.IsInGroup(windowsAccount, WellKnownSecurityIdentifiers.LocalPerformanceLogUsersGroup);
			}
			catch (LocalGroupManagementException ex)
			{
				// Only the utilities' own failure type is translated; any other exception type
				// passes through unwrapped.
				throw new LocalGroupMembershipManagementException($"Failed to determine whether the Windows account '{windowsAccount.UserName}' is in the local performance log users group. See the inner exception for details.", ex);
			}
		}

		public void AddToLocalPerformanceLogUsersGroup(IWindowsAccount windowsAccount)
		{
			AssertionHelper.NotNull(windowsAccount, nameof(windowsAccount));

			try
			{
				this.localGroupManagementUtilities.AddToGroup(windowsAccount, WellKnownSecurityIdentifiers.LocalPerformanceLogUsersGroup);
			}
			catch (LocalGroupManagementException ex)
			{
				// The account's user name is put in the message so the failing account can be
				// identified without inspecting the inner exception.
				throw new LocalGroupMembershipManagementException($"Failed to add the Windows account '{windowsAccount.UserName}' to the local performance log users group. See the inner exception for details.", ex);
			}
		}

		private readonly ILocalGroupManagementUtilities localGroupManagementUtilities;
	}
}
