/*
 * Picks the most permissive conference access level found in a sequence. It checks in fixed order:
 * Everyone, then SameEnterprise, then Invited, then Locked. If none of those four appears, it
 * returns None.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
	/// <summary>
	/// Utility class encapsulating conference access-level-specific logic.
	/// </summary>
	internal static class ConferenceAccessLevelHelper
	{
		public static WrappedConferenceAccessLevel GetMostPermissiveAccessLevel(IEnumerable<WrappedConferenceAccessLevel> accessLevels)
		{
			// The input is copied once so the up to four Contains checks don't enumerate the
			// source again. A null sequence throws here.
			var accessLevelsList = accessLevels.ToList();
			if (accessLevelsList.Contains(WrappedConferenceAccessLevel.Everyone))
			{
				return WrappedConferenceAccessLevel.Everyone;
			}

			if (accessLevelsList.Contains(WrappedConferenceAccessLevel.SameEnterprise))
			{
				return WrappedConferenceAccessLevel.SameEnterprise;
			}

			// Reached only when Everyone and SameEnterprise are absent. For example, the set
			// {Locked, Invited} returns Invited at this check.
			if (accessLevelsList.Contains(WrappedConferenceAccessLevel.Invited))
			{
				return WrappedConferenceAccessLevel.Invited;
			}

			if (accessLevelsList.Contains(WrappedConferenceAccessLevel.Locked))
			{
				return WrappedConferenceAccessLevel.Locked;
			}

			// Reached for an empty sequence, or for one holding only values other than the four
			// checked above.
			return WrappedConferenceAccessLevel.None;
		}
	}
}
