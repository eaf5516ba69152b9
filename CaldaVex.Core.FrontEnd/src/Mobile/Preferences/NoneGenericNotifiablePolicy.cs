using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// A generic notifiable policy which asserts that <b>no content</b> is notifiable.
	/// </summary>
	internal sealed class NoneGenericNotifiablePolicy : IGenericNotifiablePolicy
	{
		/// <inheritdoc />
		public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters)
		{
			AssertionHelper.NotNull(matchedFilters, nameof(matchedFilters));

			// Returns false regardless of the alert flag or the filters.
			return false;
		}

		public override string ToString()
		{
			return "[None Generic Notifiable Policy]";
		}
	}
}
