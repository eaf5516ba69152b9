using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// A generic notifiable policy which asserts that <b>all content</b> is notifiable.
	/// </summary>
	internal sealed class AllGenericNotifiablePolicy : IGenericNotifiablePolicy
	{
		/// <inheritdoc />
		public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters)
		{
			AssertionHelper.NotNull(matchedFilters, nameof(matchedFilters));

			// Returns true even for an empty filter list.
			return true;
		}

		public override string ToString()
		{
			return "[All Generic Notifiable Policy]";
		}
	}
}
