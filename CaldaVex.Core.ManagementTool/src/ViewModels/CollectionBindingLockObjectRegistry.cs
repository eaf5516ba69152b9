namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Data;

	using CaldaVex.Core.Common.Concurrency;
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Class that manages the creation of lock objects for an observable collection to enable cross thread change support.
	/// </summary>
	internal sealed class CollectionBindingLockObjectRegistry<T>
		: IDisposable
	{
		#region Fields

		/// <summary>
		///		The disposal flag.
		/// </summary>
		private readonly DisposalFlag disposalFlag = new DisposalFlag("Collection Binding Lock Object Registry");

		/// <summary>
		/// Lock objects for observable collections.
		/// </summary>
		private readonly IDictionary<IEnumerable, object> lockObjectsByObservableCollection;

		#endregion

		#region Constructors

		/// <summary>
		///		Initializes a new instance of the <see cref="CollectionBindingLockObjectRegistry{T}"/> class. 
		/// </summary>
		public CollectionBindingLockObjectRegistry()
		{
			// Keys compare by reference for collection types that do not override equality, so
			// each collection instance gets its own lock.
			lockObjectsByObservableCollection = new Dictionary<IEnumerable, object>();

			// The handler is static-event based; without Dispose the registry stays reachable from
			// BindingOperations for the life of the process.
			BindingOperations.CollectionRegistering += OnBindingOperationsCollectionRegistering;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the lock object for an observable collection.
		/// </summary>
		/// <param name="observableCollection">The observable collection.</param>
		/// <returns>The lock object.</returns>
		public object GetLockObject(ObservableCollection<T> observableCollection)
		{
			AssertionHelper.NotNull(observableCollection, "observableCollection");
			this.disposalFlag.AssertNotDisposed("Cannot retrieve lock object as this instance has been disposed.");

			// Register the collection if it has not been registered yet.
			lock (lockObjectsByObservableCollection)
			{
				if (!lockObjectsByObservableCollection.ContainsKey(observableCollection))
				{
					// A collection seen for the first time is registered lazily, so callers may lock
					// before binding has happened.
					RegisterCollection(observableCollection);
				}

				return lockObjectsByObservableCollection[observableCollection];
			}
		}

		/// <summary>
		///		Registers an observable collection.
		/// </summary>
		/// <param name="observableCollection">The observable collection.</param>
		public void RegisterCollection(ObservableCollection<T> observableCollection)
		{
			AssertionHelper.NotNull(observableCollection, "observableCollection");
			this.disposalFlag.AssertNotDisposed("Cannot register collection as this instance has been disposed.");

			// Create a lock to enable synchronization of the collection.
			object lockObject = new object();
			// Dictionary.Add throws on a duplicate, so a collection can be registered directly
			// only once.
			lock (lockObjectsByObservableCollection)
			{
				lockObjectsByObservableCollection.Add(observableCollection, lockObject);
			}
		}

		/// <summary>
		///		Disposes of the registry.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposalFlag.TrySet())
			{
				return;
			}

			BindingOperations.CollectionRegistering -= OnBindingOperationsCollectionRegistering;
		}

		#endregion

		#region Event Handling

		/// <summary>
		///     Handles a binding operation registering a collection.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="collectionRegisteringEventArgs">The collection registering event arguments.</param>
		private void OnBindingOperationsCollectionRegistering(object sender, CollectionRegisteringEventArgs collectionRegisteringEventArgs)
		{
			AssertionHelper.NotNull(collectionRegisteringEventArgs, "collectionRegisteringEventArgs");
			AssertionHelper.NotNull(collectionRegisteringEventArgs.Collection, "Collection");

			IEnumerable enumerable = collectionRegisteringEventArgs.Collection;

			// If we found that this collection has just been bound to, then
			// we might as well use the lock object associated with it for the
			// contents. This means that WPF uses the 'new' lock object instead
			// of the default per instance of 'sync root' when binding to it.
			lock (lockObjectsByObservableCollection)
			{
				if (lockObjectsByObservableCollection.ContainsKey(enumerable))
				{
					// WPF then takes this same lock when it reads the collection, so code that changes
					// it under GetLockObject can run off the UI thread.
					BindingOperations.EnableCollectionSynchronization(enumerable, lockObjectsByObservableCollection[enumerable]);
				}
			}
		}

		#endregion
	}
}
