using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// A generic notifiable policy which is based upon a set of well known filters.
	/// </summary>
	internal sealed class WellKnownFilterBasedGenericNotifiablePolicy : IGenericNotifiablePolicy
	{
		/// <summary>
		/// The well known filter identifiers which defines this policy.
		/// </summary>
		public IEnumerable<WellKnownFilterIdentifier> WellKnownFilterIdentifiers { get; }

		private readonly IFilterSettingsModelCollection filterSettingsModelCollection;

		/// <summary>
		/// Constructs a generic notifiable policy based upon the specified well known filter identifiers.
		/// </summary>
		/// <param name="wellKnownFilterIdentifiers">Which well known filters notifiable content is being subscribed to.</param>
		/// <param name="filterSettingsModelCollection">The filter settings associated with the client.</param>
		public WellKnownFilterBasedGenericNotifiablePolicy(IEnumerable<WellKnownFilterIdentifier> wellKnownFilterIdentifiers, IFilterSettingsModelCollection filterSettingsModelCollection)
		{
			AssertionHelper.NotNull(filterSettingsModelCollection, nameof(filterSettingsModelCollection));
			AssertionHelper.NotNull(wellKnownFilterIdentifiers, nameof(wellKnownFilterIdentifiers));

			this.filterSettingsModelCollection = filterSettingsModelCollection;
			WellKnownFilterIdentifiers = wellKnownFilterIdentifiers;
		}

		/// <inheritdoc />
		public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters)
		{
			AssertionHelper.NotNull(matchedFilters, nameof(matchedFilters));

			// Notifiable when at least one matched filter is known to the collection, has a well
			// known type, and that type's identifier is in this policy's set. Unknown filter IDs
			// are skipped. An empty filter list gives false.
			return matchedFilters.Any
			(
				filterId =>
				{
					bool isWellKnownMatchedFilter = filterSettingsModelCollection.HasModel(filterId) && filterSettingsModelCollection.GetModel(filterId).FilterType is WellKnownFilterType;
					if (!isWellKnownMatchedFilter)
					{
						return false;
					}

					// The cast cannot fail, because the check above already confirmed the type.
					WellKnownFilterType wellKnownFilterType = (WellKnownFilterType)filterSettingsModelCollection.GetModel(filterId).FilterType;
					return WellKnownFilterIdentifiers.Contains(wellKnownFilterType.Identifier);
				}
			);
		}

		public override string ToString()
		{
			return $"[Well Known Filter Based Generic Notifiable Policy: Well Known Filters='{string.Join(", ", WellKnownFilterIdentifiers)}']";
		}
	}
}
