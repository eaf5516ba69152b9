/*
 * Keeps a local copy, keyed by instance ID, of the presence category instances for one category
 * name in one container, and reports changes to it. The copy is filled only by notifications from
 * the local category observer. The first notification that reaches the handler completes
 * InitializationTask, and later ones replace the copy and raise CacheChanged with what was added,
 * removed or updated. AddOrUpdateCategoryInstancesAsync and RemoveCategoryInstancesAsync only
 * publish or delete through the local endpoint's owner presence and never touch the copy; their
 * effect comes back through a later notification. Both refuse to run until initialization has
 * completed.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using Common.Collections;
	using Common.Concurrency;
	using Common.Logging;
	using Common.Runtime;
	using Common.Utilities;
	using Ucma.Presence;
	using Ucma.Wrappers.Collaboration;

	internal sealed class PresenceCategoryCache<TCacheValue> :
		IPresenceCategoryCache<TCacheValue>
			where TCacheValue : class,
			                    IPresenceCategorySetting,
			                    IEquatable<TCacheValue>
	{
		private readonly string categoryName;
		private readonly int containerId;
		/// <summary>
		/// Completed only through SetResult in NotifyInitialized and never faulted or cancelled, so
		/// its IsCompleted and RanToCompletion checks agree.
		/// </summary>
		private readonly TaskCompletionSource<object> initializationTaskCompletionSource;
		private readonly ILocalPresenceCategoryObserver localPresenceCategoryObserver;
		private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;
		private readonly IPresenceCategoryFactory<TCacheValue> presenceCategoryFactory;
		/// <summary>
		/// Lets Dispose unsubscribe only once, and makes the add and remove methods throw after
		/// disposal.
		/// </summary>
		private readonly DisposalFlag disposalFlag = new DisposalFlag("Presence Category Cache");
		private readonly IPresenceCategoryParser<TCacheValue> categoryParser;
		/// <summary>
		/// Not readonly because each whole notification replaces it rather than being merged into
		/// it. It starts empty, which is what an initialization without relevant instances leaves
		/// behind.
		/// </summary>
		private IDictionary<long, TCacheValue> cachedValuesByInstanceId = new Dictionary<long, TCacheValue>();

		public PresenceCategoryCache(
			IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
			ILocalPresenceCategoryObserver localPresenceCategoryObserver,
			string categoryName,
			int containerId,
			IPresenceCategoryParser<TCacheValue> categoryParser,
			IPresenceCategoryFactory<TCacheValue> presenceCategoryFactory)
		{
			AssertionHelper.NotNull(localEndpointResolver, "localEndpointResolver");
			AssertionHelper.NotNull(localPresenceCategoryObserver, "localPresenceCategoryObserver");
			AssertionHelper.NotNull(categoryName, "categoryName");
			AssertionHelper.NotNull(categoryParser, "categoryParser");
			AssertionHelper.NotNull(presenceCategoryFactory, "presenceCategoryFactory");
			UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

			initializationTaskCompletionSource = new TaskCompletionSource<object>();
			this.localEndpointResolver = localEndpointResolver;
			this.localPresenceCategoryObserver = localPresenceCategoryObserver;
			this.categoryName = categoryName;
			this.containerId = containerId;
			this.categoryParser = categoryParser;
			this.presenceCategoryFactory = presenceCategoryFactory;

			// Notifications can arrive as soon as construction ends. Nothing else fills the cache
			// or completes InitializationTask.
			this.localPresenceCategoryObserver.LocalPresenceCategoriesReceived += OnLocalPresenceCategoriesReceived;
		}

		public event EventHandler<PresenceCategoryCacheContentsChangedEventArgs<TCacheValue>> CacheChanged;

		public Task InitializationTask => initializationTaskCompletionSource.Task;

		/// <summary>
		/// Returns a fresh copy on each read, so callers can enumerate it while the handler swaps
		/// or clears the internal dictionary.
		/// </summary>
		public IReadOnlyDictionary<long, TCacheValue> Values => new Dictionary<long, TCacheValue>(cachedValuesByInstanceId);

		public void Dispose()
		{
			// A second Dispose returns here without unsubscribing again.
			if(!disposalFlag.TrySet()) return;

			localPresenceCategoryObserver.LocalPresenceCategoriesReceived -= OnLocalPresenceCategoriesReceived;
		}

		public async Task AddOrUpdateCategoryInstancesAsync(IEnumerable<TCacheValue> categories)
		{
			AssertionHelper.NotNull(categories, "categories");

			disposalFlag.AssertNotDisposed("Cannot add presence category instances to the cache as this instance has been disposed.");
			// Throws InvalidOperationException until the first notification has initialized the
			// cache.
			AssertInitialized("add presence categories");

			// Conversion happens before any wait, so the list is fixed even if categories is a
			// lazy sequence, and a factory failure faults the returned task before anything is
			// awaited.
			var categoryList = categories.Select(c => presenceCategoryFactory.CreatePresenceCategory(c)).ToList();

			// If establishment is still pending, the method waits for it. If that promise faults
			// or is cancelled, the await throws and nothing is published.
			if(localEndpointResolver.EstablishmentPromise.Status != TaskStatus.RanToCompletion)
			{
				Logger.Verbose(
					"Stalling addition or update of '{0}' presence categories from presence category cache as the local endpoint is not yet established.",
					categories.Count());

				await localEndpointResolver.EstablishmentPromise;

				Logger.Verbose(
					"Continuing addition or update of '{0}' presence categories from presence category cache as the local endpoint is now established.",
					categories.Count());
			}

			// The cache dictionary is not changed here; the published instances reach it only when
			// the observer reports them back.
			await localEndpointResolver.Dependency.LocalOwnerPresence.PublishPresenceAsync(categoryList);
		}

		public async Task RemoveCategoryInstancesAsync(IEnumerable<TCacheValue> categories)
		{
			AssertionHelper.NotNull(categories, "categories");

			disposalFlag.AssertNotDisposed("Cannot remove presence category instances from the cache as this instance has been disposed.");
			AssertInitialized("remove presence categories");

			// Removal builds the same category objects as addition, and the owner presence is
			// given these to delete.
			var categoryList = categories.Select(c => presenceCategoryFactory.CreatePresenceCategory(c)).ToList();

			if(localEndpointResolver.EstablishmentPromise.Status != TaskStatus.RanToCompletion)
			{
				Logger.Verbose(
					"Stalling removal of '{0}' presence categories from presence category cache as the local endpoint is not yet established.",
					categories.Count());

				await localEndpointResolver.EstablishmentPromise;

				Logger.Verbose(
					"Continuing removal of '{0}' presence categories from presence category cache as the local endpoint is now established.",
					categories.Count());
			}

			// As with publishing, cached values stay until a later notification no longer carries
			// them.
			await localEndpointResolver.Dependency.LocalOwnerPresence.DeletePresenceAsync(categoryList);
		}

		public override string ToString()
		{
			return string.Format(
				"[PresenceCategoryCache: CacheValueType='{0}', CategoryName='{1}', ContainerName='{2}']",
				typeof(TCacheValue),
				categoryName,
				containerId);
		}

		/// <summary>
		/// InitializationTask can only complete through SetResult, so this check passes once
		/// NotifyInitialized has run.
		/// </summary>
		private void AssertInitialized(string description)
		{
			if(InitializationTask.Status != TaskStatus.RanToCompletion)
				throw new InvalidOperationException(
					"Cannot " + description + " from the presence category cache as the category cache has not been initialized.");
		}

		/// <summary>
		/// Each notification is treated as the full current set for this category and container.
		/// After initialization the cache becomes exactly the relevant parsed instances. An
		/// instance missing from a notification that carries other instances of this category
		/// therefore drops out.
		/// </summary>
		private void OnLocalPresenceCategoriesReceived(object sender, PresenceCategoriesReceivedEventArgs presenceCategoriesReceivedEventArgs)
		{
			var categoryInstances = presenceCategoriesReceivedEventArgs.Categories;
			Logger.Verbose(
				"Handling receipt of presence category notification '{0}' categories in category cache of type '{1}' in container ID '{2}' by generating and applying diff on top of '{3}' cached categories.",
				categoryInstances.Count(),
				categoryName,
				containerId,
				cachedValuesByInstanceId.Count);

			// Categories with another name or container are ignored. A notification that holds
			// only such categories matters only for initializing.
			var relevantCategories = presenceCategoriesReceivedEventArgs.Categories.Where(c => c.Name.Equals(categoryName) && c.ContainerId == containerId)
			                                                            .ToList();

			// With no relevant instances, the first notification initializes the cache as empty.
			// Later ones leave it untouched rather than treating absence as deletion.
			if(!relevantCategories.Any())
			{
				if(InitializationTask.IsCompleted)
				{
					Logger.Verbose(
						"Ignoring presence category notification of '{0}' categories as no category instance are of relevant category type '{1}' in container ID '{2}'.",
						categoryInstances.Count(),
						categoryName,
						containerId);
					return;
				}

				Logger.Verbose(
					"Handling presence category notification of '{0}' categories with no category instances of relevant category type '{1}' in container ID '{2}' by declaring the cache as initialized.",
					categoryInstances.Count(),
					categoryName,
					containerId);
				NotifyInitialized();
				return;
			}

			// ElementAtOrDefault(1) being null means exactly one relevant instance. If that
			// instance's inner data XML is null or empty, it stands for the whole category having
			// no content.
			if(relevantCategories.ElementAtOrDefault(1) == null && string.IsNullOrEmpty(relevantCategories.ElementAt(0).CreateInnerDataXml()))
			{
				// Snapshot taken before Clear so the event can list what was dropped. Example: a
				// cache of three values yields Removed holding those three, with Added and Updated
				// empty.
				var removedCategories = cachedValuesByInstanceId.Values.ToList();
				cachedValuesByInstanceId.Clear();

				// Before initialization nothing is reported; the cache is only marked initialized.
				if(!InitializationTask.IsCompleted)
				{
					Logger.Verbose(
						"Handling receipt of 1 empty category instance of type '{0}' in container ID '{1}' from presence category notification of size '{2}' by setting cache as initialized as empty.",
						categoryName,
						containerId,
						categoryInstances.Count(),
						cachedValuesByInstanceId.Count);
					NotifyInitialized();
				}
				else
				{
					// An already empty cache produces no event.
					if(!removedCategories.Any())
					{
						Logger.Verbose(
							"Ignoring receipt of 1 empty category instance of type '{0}' in container ID '{1}' from presence category notification of size '{2}' as there are no categories in the cache.",
							categoryName,
							containerId,
							categoryInstances.Count());
						return;
					}

					Logger.Verbose(
						"Handling receipt of 1 empty category instance of type '{0}' in container ID '{1}' from presence category notification of size '{2}' by removing all '{3}' categories from the cache.",
						categoryName,
						containerId,
						categoryInstances.Count(),
						removedCategories.Count);
					EventUtilities.SafeRaise(
						this,
						ref CacheChanged,
						new PresenceCategoryCacheContentsChangedEventArgs<TCacheValue>(Enumerable.Empty<TCacheValue>(), removedCategories, Enumerable.Empty<TCacheValue>()));
				}

				return;
			}

			// Instances for which the parser returns null are dropped and so count as absent. Two
			// instances with the same ID make ToDictionary throw, which leaves the cache
			// unchanged.
			var updatedCategoriesByInstanceId = relevantCategories
				.Select(c => new KeyValuePair<long, TCacheValue>(c.InstanceId, categoryParser.Parse(c)))
				.Where(kvp => kvp.Value != null)
				.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

			// The first non-empty notification fills the cache without raising CacheChanged.
			// Listeners see that first content through Values, not through the event.
			if(!InitializationTask.IsCompleted)
			{
				Logger.Verbose(
					"Handling receipt of '{0}' presence category notifications from a total size of '{1}' in cache with name '{2}' and container ID '{3}' by declaring cache as initialized.",
					updatedCategoriesByInstanceId.Count(),
					categoryInstances.Count(),
					categoryName,
					containerId);
				cachedValuesByInstanceId = updatedCategoriesByInstanceId;
				NotifyInitialized();
				return;
			}

			Logger.Verbose(
				"Handling receipt of '{0}' category instances of type '{1}' in container ID '{2}' from presence category notification of size '{3}' by inspecting for changes and conflicts.",
				updatedCategoriesByInstanceId.Count(),
				categoryName,
				containerId,
				categoryInstances.Count());

			// Diff compares the old and new dictionaries, and its Added, Removed and Updated parts
			// are passed on to listeners unchanged.
			var diffResult = cachedValuesByInstanceId.Diff(updatedCategoriesByInstanceId);

			// A notification that repeats the cached contents causes no event and keeps the old
			// dictionary.
			if(!diffResult.Added.Any() && !diffResult.Removed.Any() && !diffResult.Updated.Any())
			{
				Logger.Verbose(
					"Ignoring presence category notification of '{0}' categories in cache with name '{1}' and container ID '{2}' as no diff was generated from the existing '{3}' cache contents.",
					categoryInstances.Count(),
					categoryName,
					containerId,
					cachedValuesByInstanceId.Count);
				return;
			}

			Logger.Verbose(
				"Notifying of change of cached presence category instances in cache with name '{0}' and container ID '{1}' as cached contents have changed from '{2}' to '{3}' instances with value diff '{4}'.",
				categoryName,
				containerId,
				cachedValuesByInstanceId.Count,
				updatedCategoriesByInstanceId.Count(),
				diffResult);
			// The cache is replaced before the event is raised, so a listener reading Values
			// inside its handler already sees the new contents.
			cachedValuesByInstanceId = updatedCategoriesByInstanceId;
			EventUtilities.SafeRaise(this, ref CacheChanged, new PresenceCategoryCacheContentsChangedEventArgs<TCacheValue>(diffResult.Added, diffResult.Removed, diffResult.Updated));
		}

		/// <summary>
		/// Guarded because SetResult throws if the task is already completed. A second call only
		/// logs a warning.
		/// </summary>
		private void NotifyInitialized()
		{
			if(initializationTaskCompletionSource.Task.IsCompleted)
			{
				Logger.Warn(
					"Cannot declare presence category cache with name '{0}' and container ID '{1}' as initialized as the cache is already initialized.",
					categoryName,
					containerId);
				return;
			}

			initializationTaskCompletionSource.SetResult(null);
		}
	}
}
