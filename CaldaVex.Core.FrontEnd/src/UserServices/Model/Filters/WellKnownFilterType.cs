namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
	/// <summary>
	/// Type of a well known filter.
	/// </summary>
	internal sealed class WellKnownFilterType : IFilterType
	{
		/// <summary>
		/// Constructs an instance with the given identifier.
		/// </summary>
		/// <param name="identifier">
		/// The identifier.
		/// </param>
		public WellKnownFilterType(WellKnownFilterIdentifier identifier)
		{
			Identifier = identifier;
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		public WellKnownFilterIdentifier Identifier { get; }

		public bool Equals(IFilterType other)
		{
			// Returns false for null or for any other IFilterType, so two types are equal only
			// when both are well known types with the same identifier.
			WellKnownFilterType otherWellKnownFilterType = other as WellKnownFilterType;

			return otherWellKnownFilterType != null
				&& otherWellKnownFilterType.Identifier == Identifier;
		}
	}
}
