using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// A generic notifiable policy which asserts that <b>alertable content</b> is notifiable; all other content is not notifiable.
	/// </summary>
	internal sealed class AlertsGenericNotifiablePolicy : IGenericNotifiablePolicy
	{
		/// <inheritdoc />
		public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters)
		{
			AssertionHelper.NotNull(matchedFilters, nameof(matchedFilters));

			// Filters are ignored; only the alert flag decides.
			return isAlert;
		}

		public override string ToString()
		{
			return "[Alerts Generic Notifiable Policy]";
		}
	}
}
