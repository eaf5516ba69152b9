namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
	/// <summary>
	/// Model collection of disabled filter settings.
	/// </summary>
	internal sealed class DisabledFilterSettingsModelCollection : AbstractModelCollection<IFilterSettingsModel>, IFilterSettingsModelCollection
	{
		/// <summary>
		/// Constructs.
		/// </summary>
		public DisabledFilterSettingsModelCollection()
			:
			base("disabled filter setting", nameof(DisabledFilterSettingsModelCollection))
		{ }

		/// <summary>
		/// This variant deliberately drops every filter, so the collection stays empty whatever
		/// callers add and no matcher is kept or disposed by it.
		/// </summary>
		public void AddFilter(string filterId, IFilterType filterType, string name, IMessageMatcher messageMatcher)
		{
			// THIS IS INTENTIONALLY NOT IMPLEMENTED
		}
	}
}
