/*
 * Carries the three parts of a cache change to CacheChanged listeners. All three sequences must be
 * non-null. An empty sequence means no values of that kind, as when a clearing notification sends
 * only Removed.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
	using System;
	using System.Collections.Generic;
	using Common.Runtime;

	internal sealed class PresenceCategoryCacheContentsChangedEventArgs<TCacheValue> : EventArgs
		where TCacheValue : IPresenceCategorySetting
	{
		public PresenceCategoryCacheContentsChangedEventArgs(
			IEnumerable<TCacheValue> added,
			IEnumerable<TCacheValue> removed,
			IEnumerable<TCacheValue> updated)
		{
			AssertionHelper.NotNull(added, "added");
			AssertionHelper.NotNull(removed, "removed");
			AssertionHelper.NotNull(updated, "updated");

			Added = added;
			Removed = removed;
			Updated = updated;
		}

		public IEnumerable<TCacheValue> Added { get; }

		public IEnumerable<TCacheValue> Removed { get; }

		public IEnumerable<TCacheValue> Updated { get; }
	}
}
