/*
 * Keeps the session's filter settings keyed by filter ID and fills them with the well known
 * filters when the session enters the profile loading state. The constructor subscribes to the
 * session state model's StateChanged event. On ProfileLoading, the handler asks the provider for
 * the descriptors, creates a message matcher for each one, and adds it through AddFilter, the same
 * checked path that outside callers use. AddFilter rejects an ID that is already present, so a
 * second ProfileLoading with the same descriptors would throw at the first repeated ID. Disposal
 * unsubscribes from the session events, and CleanUpModel disposes models as they are cleaned up.
 */
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
	/// <summary>
	/// Model collection of filter settings.
	/// Assumes that this type of object is never recreated.
	/// That is, it assumes that the session state model shall not trigger the "ProfileLoading" state changed event.
	/// </summary>
	internal sealed class FilterSettingsModelCollection : AbstractModelCollection<IFilterSettingsModel>, IFilterSettingsModelCollection
	{
		private readonly IWellKnownFiltersProvider wellKnownFiltersProvider;
		private readonly ISessionStateModel sessionStateModel;

		/// <summary>
		/// Constructs.
		/// All arguments must not be <c>null</c>.
		/// </summary>
		/// <param name="sessionStateModel">
		/// Domain model of the current session state.
		/// </param>
		/// <param name="wellKnownFiltersProvider">
		/// The well known filters provider.
		/// </param>
		public FilterSettingsModelCollection(ISessionStateModel sessionStateModel, IWellKnownFiltersProvider wellKnownFiltersProvider)
			:
			base("filter setting", nameof(FilterSettingsModelCollection))
		{
			AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
			AssertionHelper.NotNull(wellKnownFiltersProvider, nameof(wellKnownFiltersProvider));

			this.sessionStateModel = sessionStateModel;
			this.wellKnownFiltersProvider = wellKnownFiltersProvider;

			// The subscription lasts for the collection's lifetime and is removed only in
			// DoDispose.
			this.sessionStateModel.StateChanged += OnSessionStateChanged;
		}

		public void AddFilter(string filterId, IFilterType filterType, string name, IMessageMatcher messageMatcher)
		{
			AssertionHelper.NotNull(filterId, nameof(filterId));
			AssertionHelper.NotNull(filterType, nameof(filterType));
			AssertionHelper.NotNull(name, nameof(name));
			AssertionHelper.NotNull(messageMatcher, nameof(messageMatcher));

			// A duplicate ID throws InvalidModelStateException instead of overwriting, so the
			// model already stored under that ID stays untouched.
			if (ModelsById.ContainsKey(filterId))
			{
				//
				// Filter has already been added.
				//
				throw new InvalidModelStateException($"Cannot add model for filter with ID '{filterId}' as the filter already exists.");
			}

			AddModel(filterId, new FilterSettingsModel(filterId, filterType, name, messageMatcher));
		}

		protected override void DoDispose()
		{
			base.DoDispose();

			// Unsubscribing keeps the handler from adding filters to a disposed collection and
			// drops the session state model's reference to this instance.
			sessionStateModel.StateChanged -= OnSessionStateChanged;
		}

		protected override void CleanUpModel(IFilterSettingsModel model)
		{
			AssertionHelper.NotNull(model, nameof(model));

			// For a FilterSettingsModel, disposing the model also disposes its message matcher.
			model.Dispose();
		}

		private void OnSessionStateChanged(object sender, StateChangedEventArgs<UserServicesSessionState> sessionStateChangedEventArgs)
		{
			// Only ProfileLoading is handled, and every other state leaves the collection
			// unchanged.
			switch (sessionStateChangedEventArgs.NewState)
			{
				case UserServicesSessionState.ProfileLoading:
					// The descriptors are read into a list once, so the logged count and the loop
					// see the same set. For example, three descriptors log 3 and add three models.
					List<WellKnownFilterDescriptor> wellKnownFilters = wellKnownFiltersProvider.WellKnownFilters.ToList();

					Logger.Verbose("Handling session state changed to profile loading for session '{0}' by adding {1} well known filters.", sessionStateModel.SessionId, wellKnownFilters.Count);

					foreach (WellKnownFilterDescriptor wellKnownFilterDescriptor in wellKnownFilters)
					{
						IMessageMatcher messageMatcher = wellKnownFiltersProvider.CreateMessageMatcher(wellKnownFilterDescriptor.FilterIdentifier);

						Logger.Verbose("Adding well known filter with ID '{0}', identifier '{1}', name '{2}' and matcher '{3}' for session '{4}'.", wellKnownFilterDescriptor.FilterId, wellKnownFilterDescriptor.FilterIdentifier, wellKnownFilterDescriptor.Name, messageMatcher, sessionStateModel.SessionId);

						// The filter type wraps the descriptor's identifier, so
						// WellKnownFilterType.Equals treats two such filters as equal only when
						// their identifiers match.
						AddFilter(wellKnownFilterDescriptor.FilterId, new WellKnownFilterType(wellKnownFilterDescriptor.FilterIdentifier), wellKnownFilterDescriptor.Name, messageMatcher);
					}

					break;
			}
		}
	}
}
