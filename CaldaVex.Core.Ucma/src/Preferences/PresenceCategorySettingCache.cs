using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Preferences
{
	/// <summary>
	/// Provides a mechanism for making individual presence category settings cached by Ucma legacy connector available
	/// for use asynchronously despite originating from the output of a single synchronous API call.
	/// </summary>
	/// <typeparam name="TCacheKey">The type used to uniquely index the cached presence category setting instances. This should provides equality comparison.</typeparam>
	/// <typeparam name="TCacheValue">The type of presence category setting instance to maintain a cache of.</typeparam>
	internal sealed class PresenceCategorySettingCache<TCacheKey, TCacheValue> : IPresenceCategorySettingCache<TCacheKey, TCacheValue>
		where TCacheKey : IEquatable<TCacheKey>
		where TCacheValue : IPresenceCategorySetting, IEquatable<TCacheValue>
	{
		#region Private Fields
		/// <summary>
		/// Determines whether this instance has been disposed.
		/// </summary>
		private readonly DisposalFlag disposalFlag = new DisposalFlag("Presence Category Setting Cache");
		/// <summary>
		/// Collection of cached presence category settings, indexed against a key that uniquely identifies the setting.
		/// </summary>
		private readonly ConcurrentDictionary<TCacheKey, TCacheValue> cachedValuesByKey = new ConcurrentDictionary<TCacheKey, TCacheValue>();
		/// <summary>
		/// Completion source for the task signifying initialization of this cache.
		/// </summary>
		private readonly TaskCompletionSource<object> initializationTaskCompletionSource = new TaskCompletionSource<object>();
		/// <summary>
		/// The underlying cache used for storing presence category instances, with the capability of listening for changes to each presence category instance.
		/// </summary>
		private readonly IPresenceCategoryCache<TCacheValue> presenceCategoryCache;
		/// <summary>
		/// The asynchronous operation policy to use for the cache implementation.
		/// </summary>
		private readonly IPresenceCategorySettingCachePolicy<TCacheKey, TCacheValue> presenceCategorySettingCachePolicy;
		/// <summary>
		/// The asynchronous operation buffer used for managing asynchronous operations.
		/// </summary>
		private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
		/// <summary>
		/// Receival provider for notifications that the <see cref="SimpleCachedPresenceCategorySetting"/> instance associated with the asynchronous operation has been added to the cache.
		/// </summary>
		private readonly IEventReceivalProvider<TCacheValue> cachedInstanceAddedOrUpdatedEventReceivalProvider;
		/// <summary>
		/// Receival provider for notifications that the <see cref="SimpleCachedPresenceCategorySetting"/> instance associated with the asynchronous operation has been removed from the cache.
		/// </summary>
		private readonly IEventReceivalProvider<TCacheValue> cachedInstanceRemovedEventReceivalProvider;
		/// <summary>
		/// Factory for producing asynchronous operations original from this cache.
		/// </summary>
		private readonly IPresenceCategorySettingCacheAsyncOperationFactory<TCacheKey, TCacheValue> presenceCategorySettingCacheAsyncOperationFactory;
		#endregion

		#region Public Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PresenceCategorySettingCache{TCacheKey,TCacheValue}"/> class.
		/// </summary>
		/// <param name="presenceCategorySettingCachePolicy">The policy determining cache key for and conflict resolution of presence category settings to be rsolved by an instance of <see cref="PresenceCategorySettingCache{TCacheKey,TCacheValue}"/>.</param>
		/// <param name="presenceCategoryCache">The cache from which this instance will provide a facade of presence category settings. This should facilitate change detection of presence category instances.</param>
		/// <param name="asyncOperationBuffer">The asynchronous operation buffer used for managing asynchronous operations.</param>
		/// <param name="cachedInstanceAddedOrUpdatedEventReceivalProvider">Receival provider for notifications that the <see cref="SimpleCachedPresenceCategorySetting"/> instance associated with the asynchronous operation has been added to the cache.</param>
		/// <param name="cachedInstanceRemovedEventReceivalProvider">Receival provider for notifications that the <see cref="SimpleCachedPresenceCategorySetting"/> instance associated with the asynchronous operation has been removed from the cache.</param>
		/// <param name="presenceCategorySettingCacheAsyncOperationFactory">Factory for producing asynchronous operations original from this cache.</param>
		public PresenceCategorySettingCache(IPresenceCategorySettingCachePolicy<TCacheKey, TCacheValue> presenceCategorySettingCachePolicy,
			IPresenceCategoryCache<TCacheValue> presenceCategoryCache,
			ISimpleAsyncOperationBuffer asyncOperationBuffer,
			IEventReceivalProvider<TCacheValue> cachedInstanceAddedOrUpdatedEventReceivalProvider,
			IEventReceivalProvider<TCacheValue> cachedInstanceRemovedEventReceivalProvider,
			IPresenceCategorySettingCacheAsyncOperationFactory<TCacheKey, TCacheValue> presenceCategorySettingCacheAsyncOperationFactory)
		{
			AssertionHelper.NotNull(presenceCategorySettingCachePolicy, nameof(presenceCategorySettingCachePolicy));
			AssertionHelper.NotNull(presenceCategoryCache, nameof(presenceCategoryCache));
			AssertionHelper.NotNull(asyncOperationBuffer, nameof(asyncOperationBuffer));
			AssertionHelper.NotNull(cachedInstanceAddedOrUpdatedEventReceivalProvider, nameof(cachedInstanceAddedOrUpdatedEventReceivalProvider));
			AssertionHelper.NotNull(cachedInstanceRemovedEventReceivalProvider, nameof(cachedInstanceRemovedEventReceivalProvider));
			AssertionHelper.NotNull(presenceCategorySettingCacheAsyncOperationFactory, nameof(presenceCategorySettingCacheAsyncOperationFactory));

			this.presenceCategorySettingCachePolicy = presenceCategorySettingCachePolicy;
			this.presenceCategoryCache = presenceCategoryCache;
			this.asyncOperationBuffer = asyncOperationBuffer;
			this.cachedInstanceAddedOrUpdatedEventReceivalProvider = cachedInstanceAddedOrUpdatedEventReceivalProvider;
			this.cachedInstanceRemovedEventReceivalProvider = cachedInstanceRemovedEventReceivalProvider;
			this.presenceCategorySettingCacheAsyncOperationFactory = presenceCategorySettingCacheAsyncOperationFactory;

			// Wire up the required events on the presence category cache.
			this.presenceCategoryCache.CacheChanged += OnCacheChanged;

			// Asynchronously wait for initialization of the cache.
			this.AwaitInitialization();
		}
		#endregion

		#region IPresenceCategorySettingCacheEvent implementation
		/// <summary>
		/// Occurs when <see cref="Values"/> contents changes.
		/// </summary>
		public event EventHandler<PresenceCategorySettingCacheContentsChangedEventArgs<TCacheValue>> CachedChanged;
		#endregion

		#region IPresenceCategorySettingCache implementation
		/// <summary>
		/// Gets a task used to signify completion of initialization of this cache.
		/// </summary>
		public Task InitializationTask => this.initializationTaskCompletionSource.Task;
		/// <summary>
		/// Gets the collection of presence category values within the cache.
		/// The result is synchronized on the basis of <see cref="presenceCategoryCache"/>. A snapshot of the cache is taken when the operation is invoked.
		/// </summary>
		public IEnumerable<TCacheValue> Values => this.cachedValuesByKey.Values;
		/// <summary>
		/// Releases all resources used by this instance.
		/// </summary>
		public void Dispose()
		{
			// Attempt to set the disposal flag.
			if (!this.disposalFlag.TrySet())
			{
				// The type has already been disposed. Take no action.
				return;
			}

			// Unregister from the events of the presence category cache.
			this.presenceCategoryCache.CacheChanged -= OnCacheChanged;

			// Cancel all operations in the buffer.
			this.asyncOperationBuffer.CancelAll(true);

			// Dispose of the presence category cache, which will dispose of any cached presence category instances.
			this.presenceCategoryCache.Dispose();
		}
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString() => string.Format("[Presence Category Setting Cache: Setting Type='{0}', IsInitialized='{1}', Cached Values='{2}', Cache Policy='{3}']",
			typeof(TCacheValue),
			this.InitializationTask.IsCompleted,
			this.cachedValuesByKey.Count,
			this.presenceCategorySettingCachePolicy);
		#endregion

		#region IPresenceCategorySettingManager Implementation.
		/// <summary>
		/// Adds or updates the matching locally cached presence category setting.
		/// </summary>
		/// <param name="presenceCategorySettings">An enumerable collection of <see cref="TCacheValue"/> instances representing the Ucma preferences presence category settings to be cached.</param>
		/// <returns>An awaitable <see cref="Task"/> that returns upon processing of the portion of the operation carried out synchronously.</returns>
		public Task AddOrUpdatePresenceCategorySettingsAsync(IEnumerable<TCacheValue> presenceCategorySettings)
		{
			// Validate parameters.
			AssertionHelper.NotNull(presenceCategorySettings, nameof(presenceCategorySettings));

			// Check whether this type has been disposed.
			this.disposalFlag.AssertNotDisposed($"Cannot add or update presence category settings as this instance has been disposed.");

			// Index the presence category settings into a collection on which uniqueness is asserted.
			var presenceCategorySettingsByInstanceId = presenceCategorySettings.ToDictionarySafe(
				setting => setting.InstanceId,
				setting => setting,
				instanceId => string.Format($"Cannot add multiple presence category settings to the cache with the same instance ID '{instanceId}'."));

			// Create and enqueue the asynchronous operation that will add or update the settings in the underlying presence category cache.
			Logger.Verbose($"Processing operation to add or update '{presenceCategorySettingsByInstanceId.Count}' presence category settings by queuing addition/update operation.");
			// The returned task completes when the operation buffer finishes the operation. The
			// cache contents themselves change only when the underlying cache raises CacheChanged
			// and the add or update provider matches the instance.
			var task = this.presenceCategorySettingCacheAsyncOperationFactory.CreateAddOrUpdateCachedPresenceCategorySettingsAsyncOperation(presenceCategorySettingsByInstanceId, this.cachedInstanceAddedOrUpdatedEventReceivalProvider, this.presenceCategoryCache);
			return this.asyncOperationBuffer.EnqueueAsync(task);
		}

		/// <summary>
		/// Removes the matching locally cached presence category setting.
		/// </summary>
		/// <param name="presenceCategorySettings">An enumerable collection of <see cref="TCacheValue"/> instances representing the presence category settings to be cached.</param>
		/// <returns>An awaitable <see cref="Task"/> that returns upon processing of the portion of the operation carried out synchronously.</returns>
		public Task RemovePresenceCategorySettingsAsync(IEnumerable<TCacheValue> presenceCategorySettings)
		{
			// Validate parameters.
			AssertionHelper.NotNull(presenceCategorySettings, nameof(presenceCategorySettings));

			// Check whether this type has been disposed.
			this.disposalFlag.AssertNotDisposed($"Cannot remove presence category settings as this instance has been disposed.");

			// Index the presence category settings into a collection on which uniqueness is asserted.
			var presenceCategorySettingsByInstanceId = presenceCategorySettings.ToDictionarySafe(
				setting => setting.InstanceId,
				setting => setting,
				instanceId => string.Format($"Cannot remove multiple presence category settings from the cache with the same instance ID '{instanceId}'."));

			// Create and return the asynchronous operation that will carry out the class-specific operation to completion.
			Logger.Verbose($"Processing operation to remove '{presenceCategorySettingsByInstanceId.Count}' presence category settings by queuing addition/update operation.");
			// Removal operations are also given the settings dictionary and the policy, so they
			// can check what is cached under each key. This cache only mutates the dictionary from
			// the change handler and initialization.
			var task = this.presenceCategorySettingCacheAsyncOperationFactory.CreateRemoveCachedPresenceCategorySettingsAsyncOperation(presenceCategorySettingsByInstanceId,
				this.cachedValuesByKey,	
				this.cachedInstanceAddedOrUpdatedEventReceivalProvider,
				this.cachedInstanceRemovedEventReceivalProvider,
				this.presenceCategoryCache,
				this.presenceCategorySettingCachePolicy);
			return this.asyncOperationBuffer.EnqueueAsync(task);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Asynchronously waits for initialization of the cache.
		/// </summary>
		private async void AwaitInitialization()
		{
			// Check whether the task is not already complete.
			if (!this.presenceCategoryCache.InitializationTask.IsCompleted)
			{
				// Report the wait of the underlying cache to initialize by awaiting the underlying presence category cache initialisation.
				Logger.Verbose($"Waiting for presence category cache '{this.presenceCategoryCache}' to initialize before processing categories.");
				// Until this completes, CacheChanged may already fire, since it is wired before
				// initialization, and changes may reach cachedValuesByKey before the initial
				// snapshot is processed. The snapshot then goes through the same conflict rules,
				// so an instance seen twice counts as an update.
				await this.presenceCategoryCache.InitializationTask;
				Logger.Verbose($"Continuing with initialization of presence category setting cache as the underlying presence category cache '{this.presenceCategoryCache}' is now initialized.");
			}
			else
			{
				// The underlying cache is already initialized.
				Logger.Verbose($"Initializing presence category setting cache immediately as the underlying presence category cache '{this.presenceCategoryCache}' is already initialized.");
			}

			// Initialize a collection to hold conflicted presence category settings which need removing from the underlying cache once query has completed.
			var conflictedPresenceCategorySettings = new List<TCacheValue>();

			// Retrieve the snapshot of initial presence category settings from the underlying cache.
			var initialPresenceCategorySettings = this.presenceCategoryCache.Values.Values.ToList();
			Logger.Verbose($"Processing '{initialPresenceCategorySettings.Count}' initial presence category settings from  presence category cache '{this.presenceCategoryCache}'.");

			// Iterate the initial presence category settings.
			foreach (var initialPresenceCategorySetting in initialPresenceCategorySettings)
			{
				// Generate the key under which this presence category instance will be indexed.
				TCacheKey presenceCategorySettingKey;
				try
				{
					// GetKey signals an unusable setting by throwing ArgumentException. Such
					// settings are kept out of the cache and queued for removal from the
					// underlying cache; any other exception type ends initialization.
					presenceCategorySettingKey = this.presenceCategorySettingCachePolicy.GetKey(initialPresenceCategorySetting);
				}
				catch (ArgumentException ex)
				{
					Logger.Error($"Failed to obtain a presence cache key for initial presence category setting '{initialPresenceCategorySetting}' from cache policy '{this.presenceCategorySettingCachePolicy}'. See the exception for details. The presence category setting will be queued for removal.", ex);
					conflictedPresenceCategorySettings.Add(initialPresenceCategorySetting);
					continue;
				}

				// Process addition of the new presence category to the cache.
				ProcessNewPresenceCategorySetting(presenceCategorySettingKey, initialPresenceCategorySetting, conflictedPresenceCategorySettings);
			}

			// Declare this presence category setting cache initialized.
			Logger.Verbose($"Declaring presence category setting cache as initialized with '{this.Values.Count()}' values and removing '{conflictedPresenceCategorySettings.Count}' conflicting or invalid settings.");
			// The cache is declared initialized before the conflicted settings are queued for
			// removal, so awaiting InitializationTask does not wait for that clean-up. Because
			// this method is async void, an exception thrown before this line leaves the task
			// incomplete and is raised on the synchronization context instead of being observed.
			this.initializationTaskCompletionSource.SetResult(null);

			// Check whether there are conflicted presence category instances which need removing from the underlying cache.
			if (conflictedPresenceCategorySettings.Any())
			{
				// Remove the conflicted presence category settings which were agreed between this module and its consumers not to exist in the underlying cache.
				RemoveConflictedOrInvalidPresenceCategorySettings(conflictedPresenceCategorySettings);
			}
		}
		/// <summary>
		/// Adds, updaes or processes conflict of an initial or new <see cref="IPresenceCategorySetting"/> instance
		/// from the underlying <see cref="IPresenceCategoryCache{TPresenceCategory}"/>.
		/// </summary>
		/// <param name="key">The key under which the new presence category setting is cached.</param>
		/// <param name="presenceCategorySetting">The new presence category setting to be added or updated in the cache.</param>
		/// <param name="conflictedPresenceCategorySettings">The collection of previously identified conflicted presence category settings. This does not need to be thread-safe so long as it is only used to hold this calculation.</param>
		/// <returns>A value indicating the result of update carried out on the relevant cache.</returns>
		private PresenceCategorySettingCacheUpdateResult ProcessNewPresenceCategorySetting(TCacheKey key, TCacheValue presenceCategorySetting, IList<TCacheValue> conflictedPresenceCategorySettings)
		{
			// Validate parameters.
			AssertionHelper.NotNull<object>(key, nameof(key));
			AssertionHelper.NotNull<object>(presenceCategorySetting, nameof(presenceCategorySetting));
			AssertionHelper.NotNull(conflictedPresenceCategorySettings, nameof(conflictedPresenceCategorySettings));

			// Check whether the is an existing presence category setting index against the key.
			TCacheValue existingPresenceCategorySetting;
			// Existence is tested by comparing the value to null rather than by the TryGetValue
			// result. A value type TCacheValue is never null, so that case would always be treated
			// as an update or a conflict.
			this.cachedValuesByKey.TryGetValue(key, out existingPresenceCategorySetting);
			if (existingPresenceCategorySetting == null)
			{
				// Index the new presence category setting against the key.
				this.cachedValuesByKey.AddOrUpdate(key, presenceCategorySetting, (k, v) => presenceCategorySetting);
				Logger.Verbose($"Adding presence category setting '{presenceCategorySetting}' with key '{key}' to cache as there is no existing setting.");
				return PresenceCategorySettingCacheUpdateResult.Added;
			}

			// There is an existing setting indexed against this key.
			// Check whether the existing presence category setting is the same as that being added.
			if (existingPresenceCategorySetting.InstanceId == presenceCategorySetting.InstanceId)
			{
				// As far as this module is concerned this is an update rather than an addition.
				this.cachedValuesByKey.AddOrUpdate(key, presenceCategorySetting, (k, v) => presenceCategorySetting);
				Logger.Verbose($"Updating existing presence category setting with key '{key}' from '{existingPresenceCategorySetting}' to '{presenceCategorySetting}' in cache as the instance ID is the same.");
				return PresenceCategorySettingCacheUpdateResult.Updated;
			}

			// The existing and new presence category settings are indexed on the same key but have different instance IDs.
			// This is a conflict. The preferred setting needs selecting which will form part of this module's decisions.

			// Evaluate whether the new presence category setting is preferred.
			if (this.presenceCategorySettingCachePolicy.SelectPreferredCategory(presenceCategorySetting, existingPresenceCategorySetting).Equals(presenceCategorySetting))
			{
				// The setting being added or updated is selected as preferred over the existing value.
				// Perform the update of the cached value.
				this.cachedValuesByKey.AddOrUpdate(key, presenceCategorySetting, (k, v) => presenceCategorySetting);

				// Flag that a conflicting presence category setting previously existed but has lost basis for existance because it has been superseded by a preferred setting for that presence category.
				conflictedPresenceCategorySettings.Add(existingPresenceCategorySetting);
				Logger.Verbose($"Updating existing presence category setting with key '{key}' from '{existingPresenceCategorySetting}' to '{presenceCategorySetting}' as the new setting category was selected as the preferred setting. The existing non-preferred setting will be queued for removal.");
				return PresenceCategorySettingCacheUpdateResult.Updated;
			}

			// The new presence category setting is not preferred.
			// Ignore it and instead queue it for removal from the underlying presence category cache.
			Logger.Verbose($"Ignoring new presence category setting with key '{key}' of value '{presenceCategorySetting}' as the existing setting '{existingPresenceCategorySetting}' was selected as the preferred setting. The new non-preferred setting will be queued for removal.");
			// The rejected setting is never stored here, so later removal of it from the
			// underlying cache finds a different instance under the key and is ignored.
			conflictedPresenceCategorySettings.Add(presenceCategorySetting);
			return PresenceCategorySettingCacheUpdateResult.Conflicted;
		}
		/// <summary>
		/// Handles a change in the contents of the presence category cache.
		/// </summary>
		/// <param name="sender">The event source; <see cref="presenceCategoryCache"/> in normal conditions.</param>
		/// <param name="presenceCategoryCacheContentsChangedEventArgs">A container for the added and removed presence category settings as part of the change in the cache contents.</param>
		private void OnCacheChanged(object sender, PresenceCategoryCacheContentsChangedEventArgs<TCacheValue> presenceCategoryCacheContentsChangedEventArgs)
		{
			// Initialize collections to hold presence category settings which have undergone each type of update.
			var cachedRemovedPresenceCategorySettings = new Dictionary<TCacheKey, TCacheValue>();
			var cachedAddedPresenceCategorySettings = new Dictionary<TCacheKey, TCacheValue>();
			var cachedUpdatedPresenceCategorySettings = new Dictionary<TCacheKey, TCacheValue>();

			// Initialize a collection to hold presence category settings which have been detected as conflicted with those already existing in the cache.
			var conflictedPresenceCategorySettings = new List<TCacheValue>();

			// Obtain collections of the updates to the cache contents, realized as lists.
			var updatedPresenceCategorySettings = presenceCategoryCacheContentsChangedEventArgs.Updated.ToList();
			var addedPresenceCategorySettings = presenceCategoryCacheContentsChangedEventArgs.Added.ToList();
			var removedPresenceCategorySettings = presenceCategoryCacheContentsChangedEventArgs.Removed.ToList();

			Logger.Verbose($"Handling change of contents of underlying presence category cache '{this.presenceCategoryCache}' by processing '{addedPresenceCategorySettings.Count}' added, '{updatedPresenceCategorySettings.Count}' updated and '{removedPresenceCategorySettings.Count}' removed category instances.");

			// Iterate all removed presence category instances.
			foreach (var removedPresenceCategorySetting in removedPresenceCategorySettings)
			{
				// Generate the key from the presence category instance so that it can be indexed for lookup of the corresponding cached presence category setting.
				TCacheKey presenceCategorySettingKey;
				try
				{
					// A removed instance without a key cannot match any cached entry, so it is
					// skipped after notifying waiters.
					presenceCategorySettingKey = this.presenceCategorySettingCachePolicy.GetKey(removedPresenceCategorySetting);
				}
				catch (ArgumentException ex)
				{
					Logger.Verbose($"Ignoring removed presence category setting '{removedPresenceCategorySetting}' as a corresponding key could not be obtained from the cache policy '{this.presenceCategorySettingCachePolicy}'. See the exception for details. Pending asynchronous operations will now be notified.", ex);
					// The removed-event provider is notified even when no key can be derived, so
					// pending removal operations waiting on this instance can still complete. This
					// includes operations removing invalid settings queued during initialization.
					this.cachedInstanceRemovedEventReceivalProvider.NotifyEventReceived(removedPresenceCategorySetting);
					continue;
				}

				// Track whether the removed presence category instance corresponded to a value within the cache.
				var removedValueExistedInAcheValue = false;

				// Check whether the change involved the removal of an actively cached presence category setting.
				TCacheValue currentlyCachedPresenceCategorySetting;
				if (this.cachedValuesByKey.TryGetValue(presenceCategorySettingKey, out currentlyCachedPresenceCategorySetting))
				{
					// Check whether the cached setting is actually the same as the one removed.
					// It is possible for multiple presence category settings to be indexed on the same key if the category types are different.
					if (currentlyCachedPresenceCategorySetting.InstanceId == removedPresenceCategorySetting.InstanceId)
					{
						// Remove the presence category setting, indexed by the presence category instance key, from the cache.
						this.cachedValuesByKey.TryRemove(presenceCategorySettingKey, out currentlyCachedPresenceCategorySetting);
						removedValueExistedInAcheValue = true;
						Logger.Verbose($"Handling removal of presence category setting '{removedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' from underlying presence category cache by removing category from the settings cache. Pending asynchronous operations will now be notified.");
					}
					else
					{
						Logger.Verbose($"Ignoring removal of presence category setting '{removedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' from underlying presence category cache as a different presence category setting '{currentlyCachedPresenceCategorySetting}' is currently indexed against that key. Pending asynchronous operations will still be notified.");
					}
				}
				else
				{
					Logger.Verbose($"Ignoring removal of presence category setting '{removedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' from underlying presence category cache as it is not present in the presence category setting cache. Pending asynchronous operations will still be notified.");
				}

				// Notify all pending asynchronous operations whether the removed presence category instance was actually consumed.
				var cachedInstanceRemovedEventReceived = this.cachedInstanceRemovedEventReceivalProvider.NotifyEventReceived(removedPresenceCategorySetting);
				if (removedValueExistedInAcheValue)
				{
					// The removed presence category instance corresponded to it's own cached record.
					// Check whether it was consumed by a pending asynchronous operation (which would imply that it was removed as part of that operation).
					if (cachedInstanceRemovedEventReceived)
					{
						// The removal was triggered by the local operation so is not of external significance elsewhere.
						Logger.Verbose($"Ignoring removal of presence category setting '{removedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' as it was consumed by a pending asynchronous operation.");
					}
					else
					{
						// The removed setting remained removed, but was not because of intervention by this cache.
						// Flag the removed presence category setting as having undergone a remote change to inform consumers.
						Logger.Verbose($"Treating presence category setting '{removedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' as removed remotely as it was not consumed by a pending asynchronous operation.");
						// Dictionary.Add throws on a duplicate key, so two removed instances that
						// map to the same key in one change would throw here. That only happens if
						// both matched the cached instance ID, and after the first is removed the
						// second no longer finds the key.
						cachedRemovedPresenceCategorySettings.Add(presenceCategorySettingKey, removedPresenceCategorySetting);
					}
				}

				// Otherwise this presence category instance was not associated with a cached setting.
				// It is acceptable to silently ignore its loss because the cache is instead reflecting a category instance which ofhas now been superseded by a preferred setting.
			}

			// Process all presence category instances that were updated or added in the same manner as they are treattd the same in terms of operation.
			foreach (var addedOrUpdatedPresenceCategorySetting in updatedPresenceCategorySettings.Concat(addedPresenceCategorySettings))
			{
				// Generate the key from the presence category instance so that it can be indexed for lookup of the corresponding cached presence category setting.
				TCacheKey presenceCategorySettingKey;
				try
				{
					presenceCategorySettingKey = this.presenceCategorySettingCachePolicy.GetKey(addedOrUpdatedPresenceCategorySetting);
				}
				catch (ArgumentException ex)
				{
					Logger.Error($"Failed to obtain a presence cache key for added or updated presence category setting '{addedOrUpdatedPresenceCategorySetting}' from cache policy '{this.presenceCategorySettingCachePolicy}'. See the exception for details. The presence category setting will be removed from the cache.", ex);
					// Pending add or update operations are released before the invalid setting is
					// queued for removal; otherwise they would wait on an instance that will never
					// be cached.
					this.cachedInstanceAddedOrUpdatedEventReceivalProvider.NotifyEventReceived(addedOrUpdatedPresenceCategorySetting);
					conflictedPresenceCategorySettings.Add(addedOrUpdatedPresenceCategorySetting);
					continue;
				}

				// Verify whether the added or updated presence category setting was removed by local deprecation of a preferred setting.
				var removedLocalDeprecated = false;
				// A key removed earlier in this same change and now re-added shows up to listeners
				// as one update rather than a removal plus an addition. Removals are processed
				// before additions for exactly this reason; if the loops were swapped, the pairing
				// would be missed and listeners would see the key vanish.
				if (cachedRemovedPresenceCategorySettings.ContainsKey(presenceCategorySettingKey))
				{
					// The change is likely caused by a local change to a category with a preferred setting being removed first and the one being agreed now being added.
					// These are essential removed and added, or updated details should be updated cleanly to remain consistent.
					cachedRemovedPresenceCategorySettings.Remove(presenceCategorySettingKey);
					removedLocalDeprecated = true;
				}

				// Process the addition, update or conflict of the new presence category setting.
				var addOrUpdateResult = ProcessNewPresenceCategorySetting(presenceCategorySettingKey, addedOrUpdatedPresenceCategorySetting, conflictedPresenceCategorySettings);

				// Notify all pending asynchronous operations whether the added or updated presence category instance was actually processed.
				Logger.Verbose($"Notifying pending asynchronous operations of update or addition of presence category setting '{addedOrUpdatedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}'.");
				// This is called after ProcessNewPresenceCategorySetting so the cache already
				// holds the value by the time a waiting operation resumes. A consumed notification
				// suppresses reporting to listeners, because the change is a local one.
				var cachedInstanceAddedOrUpdatedEventReceived = this.cachedInstanceAddedOrUpdatedEventReceivalProvider.NotifyEventReceived(addedOrUpdatedPresenceCategorySetting);

				// Check whether the operation to add or update the cache value was consumed by a pending asynchronous operation.
				if (cachedInstanceAddedOrUpdatedEventReceived)
				{
					// The addition or update value in the category representation was part of a prior local operation.
					Logger.Verbose($"Ignoring update or addition of presence category setting '{addedOrUpdatedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' as it was consumed by a pending asynchronous operation.");
				}
				else if (addOrUpdateResult == PresenceCategorySettingCacheUpdateResult.Conflicted)
				{
					// The addition or update value was not previously unclaimed and was detected as in conflict with a more preferred existing value.
					Logger.Verbose($"Ignoring update or addition of presence category setting '{addedOrUpdatedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' as it has been detected as conflicted with a preferred setting.");
				}
				else if (removedLocalDeprecated || addOrUpdateResult == PresenceCategorySettingCacheUpdateResult.Updated)
				{
					// The category was updated externally.
					// Flag the presence category setting as having been updated to facilitate synchronization across consumers.
					Logger.Verbose($"Handling update or addition of presence category setting '{addedOrUpdatedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' as an update{(removedLocalDeprecated ? "as the previous value was removed" : string.Empty)}.");
					// When two added or updated instances share a key in one change and neither is
					// consumed or conflicted, for example when the second replaces the first as
					// preferred, the later instance replaces the earlier entry.
					cachedUpdatedPresenceCategorySettings[presenceCategorySettingKey] = addedOrUpdatedPresenceCategorySetting;
				}
				else
				{
					// The category was not present in the cache.
					// Flag the presence category setting as having been added to facilitate synchronization across consumers.
					Logger.Verbose($"Handling update or addition of presence category setting '{addedOrUpdatedPresenceCategorySetting}' with corresponding key '{presenceCategorySettingKey}' as an addition.");
					// Dictionary.Add throws on a duplicate key here. Note that the added and
					// updated dictionaries are separate, so one key
					// could appear in both if it is processed twice.
					cachedAddedPresenceCategorySettings.Add(presenceCategorySettingKey, addedOrUpdatedPresenceCategorySetting);
				}
			}

			// Check whether conflicted presence categories were identified.
			if (conflictedPresenceCategorySettings.Any())
			{
				// Attempt to remove the conflicted presence category instances from the cache.
				// Even though the removal of these instances should occur, failing to remove them does not preclude
				// the use of the settings from the entire connector instance synchronization state.
				Logger.Verbose($"Removing '{conflictedPresenceCategorySettings.Count}' queued conflicted or invalid presence category settings from underlying cache '{this.presenceCategoryCache}' as clean-up of processing update of contents of underlying cache.");
				RemoveConflictedOrInvalidPresenceCategorySettings(conflictedPresenceCategorySettings);
			}
			else
			{
				Logger.Verbose($"Skipping removal of conflicted or invalid presence category settings from underlying cache '{this.presenceCategoryCache}' as no conflicts were detected during processing of update.");
			}

			// Check whether there have been any relevant changes to the cache contents.
			if (!cachedUpdatedPresenceCategorySettings.Any()
				&& !cachedAddedPresenceCategorySettings.Any()
				&& !cachedRemovedPresenceCategorySettings.Any())
			{
				// No changes processed.
				Logger.Verbose($"Skipping raising contents changed in presence category settings cache as processing update underlying presence category cache '{this.presenceCategoryCache}' of '{addedPresenceCategorySettings.Count}' added, '{updatedPresenceCategorySettings.Count}' updated and '{removedPresenceCategorySettings.Count}' removed category instances generated no changes.");
				return;
			}

			Logger.Verbose($"Completing processing of contents change in underlying presence category cache '{this.presenceCategoryCache}' by raising presence category settings contents changed with '{cachedAddedPresenceCategorySettings.Count}' added, '{cachedUpdatedPresenceCategorySettings.Count}' updated, and '{cachedRemovedPresenceCategorySettings.Count}' removed presence category settings.");
			// Raised once per underlying change, after all removals and additions are settled, so
			// listeners see one consistent batch. A key appears in only one of the added, updated
			// or removed sets, because a key taken back out of the removed set is reported as
			// updated or added instead.
			EventUtilities.SafeRaise(this, ref this.CachedChanged, new PresenceCategorySettingCacheContentsChangedEventArgs<TCacheValue>(cachedAddedPresenceCategorySettings.Values, cachedRemovedPresenceCategorySettings.Values, cachedUpdatedPresenceCategorySettings.Values));
		}
		/// <summary>
		/// Removes the specified conflicted values from the underlying presence category cache in an ascynchronous manner.
		/// </summary>
		/// <param name="presenceCategorySettings">The collection of conflicted or invalid presence category instances to be removed from the underlying presence category cache.</param>
		private async void RemoveConflictedOrInvalidPresenceCategorySettings(IEnumerable<TCacheValue> presenceCategorySettings)
		{
			// Validate parameters.
			AssertionHelper.NotNull(presenceCategorySettings, nameof(presenceCategorySettings));

			// Create the asynchronous operation that will carry out the class-specific operation to completion.
			Logger.Verbose($"Removing '{presenceCategorySettings.Count()}' conflicted presence category settings using cache '{this.presenceCategoryCache}' by queuing asynchronous operation.");
			// ToDictionary throws on duplicate instance IDs. The conflicted list can hold the same
			// instance twice if it is both invalid and conflicted, or is conflicted in two changes
			// handled in one pass.
			var task = this.presenceCategorySettingCacheAsyncOperationFactory.CreateRemoveConflictedOrInvalidPresenceCategorySettingsAsyncOperation(presenceCategorySettings.ToDictionary(pcs => pcs.InstanceId, pcs => pcs), this.cachedInstanceAddedOrUpdatedEventReceivalProvider, this.cachedInstanceRemovedEventReceivalProvider, this.presenceCategoryCache);

			// Attempt to enqueue and await the asynchronous operation to remove the invalid or conflicted presence category instances.
			try
			{
				// Because this method is async void, callers are not told the outcome. Only the
				// three exception types caught below are logged; any other exception goes
				// unobserved by callers and is raised on the synchronization context.
				await this.asyncOperationBuffer.EnqueueAsync(task);
				Logger.Verbose($"Handling successful removal of '{presenceCategorySettings.Count()}' conflicted or invalid presence category settings from cache '{this.presenceCategoryCache}' by taking no action.");
			}
			catch (PreferencesSaveException ex)
			{
				// Failing to remove conflicted or invalid presence category instances is not fatal, but should be logged.
				Logger.Error($"Could not remove '{presenceCategorySettings.Count()}' conflicted or invalid presence category settings using cache '{this.presenceCategoryCache}'. See the exception for details.", ex);
			}
			catch (InvalidOperationException ex)
			{
				// Failing to remove conflicted or invalid presence category instances is not fatal, but should be logged.
				Logger.Error($"Could not remove '{presenceCategorySettings.Count()}' conflicted or invalid presence category settings using cache '{this.presenceCategoryCache}'. See the exception for details.", ex);
			}
			catch (TimeoutException ex)
			{
				// Failing to remove conflicted or invalid presence category instances is not fatal, but should be logged.
				Logger.Error($"Could not remove '{presenceCategorySettings.Count()}' conflicted or invalid presence category settings using cache '{this.presenceCategoryCache}' as the operation timed out. See the exception for details.", ex);
			}
		}
		#endregion
	}
}
