using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
	/// <summary>
	/// Domain model of a filter setting.
	/// </summary>
	internal sealed class FilterSettingsModel : IFilterSettingsModel
	{
		/// <summary>
		/// Constructs.
		/// </summary>
		/// <param name="id">
		/// The ID of the filter.
		/// </param>
		/// <param name="filterType">
		/// The type of the filter.
		/// </param>
		/// <param name="name">
		/// The name of the filter.
		/// </param>
		/// <param name="messsageMatcher">
		/// The message matcher.
		/// </param>
		public FilterSettingsModel(string id, IFilterType filterType, string name, IMessageMatcher messsageMatcher)
		{
			AssertionHelper.NotNull(id, nameof(id));
			AssertionHelper.NotNull(filterType, nameof(filterType));
			AssertionHelper.NotNull(name, nameof(name));
			// All four values are checked, so Dispose can call the matcher without a null check.
			AssertionHelper.NotNull(messsageMatcher, nameof(messsageMatcher));

			Id = id;
			FilterType = filterType;
			Name = name;
			MessageMatcher = messsageMatcher;
		}

		public string Id { get; }

		public IFilterType FilterType { get; }

		public string Name { get; }

		public IMessageMatcher MessageMatcher { get; }

		public void Dispose()
		{
			// Only the matcher is disposed; the filter type and name hold no resources here, and
			// calling this twice disposes the matcher twice.
			MessageMatcher.Dispose();
		}
	}
}
