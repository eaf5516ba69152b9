using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
	/// <summary>
	/// Descriptor for a well known filter.
	/// </summary>
	internal sealed class WellKnownFilterDescriptor
	{
		/// <summary>
		/// Constructs.
		/// The filter ID and name must not be <c>null</c>.
		/// </summary>
		/// <param name="filterId">
		/// The ID of the filter.
		/// </param>
		/// <param name="name">
		/// The name of the filter.
		/// </param>
		/// <param name="filterIdentifier">
		/// The well known filter identifier.
		/// </param>
		public WellKnownFilterDescriptor(string filterId, string name, WellKnownFilterIdentifier filterIdentifier)
		{
			// The well known identifier is a value and is not checked; only the ID and name must
			// be non-null.
			AssertionHelper.NotNull(filterId, nameof(filterId));
			AssertionHelper.NotNull(name, nameof(name));

			FilterId = filterId;
			Name = name;
			FilterIdentifier = filterIdentifier;
		}

		/// <summary>
		/// Gets the identifier of the filter.
		/// </summary>
		public string FilterId { get; }

		/// <summary>
		/// Gets the name of the filter.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the well known filter identifier.
		/// </summary>
		public WellKnownFilterIdentifier FilterIdentifier { get; }

		/// <summary>
		/// Used in log output; the identifier is formatted through its own ToString.
		/// </summary>
		public override string ToString()
		{
			return $"[Well Known Filter Descriptor: FilterID='{FilterId}', Name='{Name}', Identifier='{FilterIdentifier}']";
		}
	}
}
