namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;

	using CaldaVex.Core.Common.Concurrency;
	using CaldaVex.Core.Common.Configuration;
	using CaldaVex.Core.Common.Logging;
	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Common.Scheduling;
	using CaldaVex.Core.ManagementTool.Model;

	/// <summary>
	///		Represents a collection of certificates.
	/// </summary>
	internal sealed class CertificateViewModelCollection
		: ICertificateViewModelCollection, IDisposable
	{
		#region Fields

		/// <summary>
		///		The certificate manager used to retrieve certificates.
		/// </summary>
		private readonly ICertificateManager certificateManager;

		/// <summary>
		///		The collection binding lock object registry.
		/// </summary>
		private readonly CollectionBindingLockObjectRegistry<CertificateViewModel> collectionBindingLockObjectRegistry;

		/// <summary>
		///		A predicate which filters certificates shown in the collection.
		/// </summary>
		private readonly Predicate<ICertificate> certificateFilterPredicate;

		/// <summary>
		///		The description of the collection.
		/// </summary>
		private readonly string description;

		/// <summary>
		///		The disposal flag for this instance.
		/// </summary>
		private readonly DisposalFlag disposalFlag = new DisposalFlag("Certificate View Model Collection");

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificateViewModelCollection"/> class.
		/// </summary>
		/// <param name="certificateManager">The certificate manager used to retrieve certificates.</param>
		/// <param name="certificateFilterPredicate">A predicate which filters certificates shown in the collection.</param>
		/// <param name="description">The description of the collection.</param>
		public CertificateViewModelCollection(ICertificateManager certificateManager, Predicate<ICertificate> certificateFilterPredicate, string description)
		{
			AssertionHelper.NotNull(certificateManager, "certificateManager");
			AssertionHelper.NotNull(description, "description");
			AssertionHelper.NotNull(certificateFilterPredicate, "certificateFilterPredicate");

			this.certificateManager = certificateManager;
			this.description = description;
			this.certificateFilterPredicate = certificateFilterPredicate;

			// The collection must exist before it is registered, so the lock is ready before any
			// view binds to it.
			Collection = new ObservableCollection<CertificateViewModel>();

			collectionBindingLockObjectRegistry = new CollectionBindingLockObjectRegistry<CertificateViewModel>();
			// Registering up front lets the binding hook find this collection and enable
			// cross-thread synchronization when the view first binds.
			collectionBindingLockObjectRegistry.RegisterCollection(this.Collection);
		}

		#endregion

		#region Public Properties

		/// <summary>
		///		Gets the collection.
		/// </summary>
		public ObservableCollection<CertificateViewModel> Collection { get; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Disposes of the instance.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposalFlag.TrySet())
			{
				return;
			}

			// Disposing detaches the registry from the binding event; the collection itself keeps
			// its items.
			this.collectionBindingLockObjectRegistry.Dispose();
		}

		/// <summary>
		///		Updates the collection with certificates found on the local machine.
		/// </summary>
		public async Task UpdateAsync()
		{
			this.disposalFlag.AssertNotDisposed("Cannot update certificates as this instance has been disposed.");

			try
			{
				// Load all certificates using the scheduler.
				ISchedulerService schedulerService = ServiceLocator.Instance.GetObjectOfType<ISchedulerService>();
				// Loading runs through the scheduler service so a slow certificate store read does
				// not block the caller's thread.
				IEnumerable<ICertificate> allCertificates = await schedulerService.ScheduleAsync(_ => DoLoadAllCertificates(), null);

				Logger.Verbose("Handling completion of operation of load of all certificates into {0} certificate collection by filtering suitable predicates.", this.description);

				// Filter the certificates with the predicate of this collection.
				List<ICertificate> filteredCertificates = allCertificates.Where(certificate => this.certificateFilterPredicate(certificate)).ToList();

				// The lock is the one shared with WPF binding, so views never enumerate the
				// collection mid-update.
				lock (this.collectionBindingLockObjectRegistry.GetLockObject(this.Collection))
				{
					List<CertificateViewModel> originalCertificates = Collection.ToList();

					Logger.Verbose("Updating {0} certificate collection with '{1}' filtered certificates of a total of '{2}' retrieved certificates by determining diff with '{3}' existing certificates.", this.description, filteredCertificates.Count, allCertificates.Count(), Collection.Count);

					// Compare fetched certificates with the cache.
					List<ICertificate> certificatesToAdd = filteredCertificates.Where(c1 => Collection.All(c => !c.Certificate.Equals(c1))).ToList();
					List<CertificateViewModel> certificatesToRemove = Collection.Where(c1 => filteredCertificates.All(c2 => !c2.Equals(c1.Certificate))).ToList();

					Logger.Verbose("Applying diff of '{0}' removed certificates and '{1}' added certificates to '{2}' certificate collection from '{3}' fetched filtered certificates and '{4}' existing certificates.", certificatesToRemove.Count, certificatesToAdd.Count, this.description, filteredCertificates.Count, Collection.Count);

					// Remove certificates that are no longer applicable.
					foreach (CertificateViewModel certificate in certificatesToRemove)
					{
						Logger.Verbose("Removing certificate '{0}' from {1} certificate collection.", certificate, this.description);
						// Removal comes before addition so that the logged counts and the final
						// state reflect the diff.
						Collection.Remove(certificate);
					}

					// Add new certificates.
					foreach (ICertificate certificate in certificatesToAdd)
					{
						Logger.Verbose("Adding certificate '{0}' from {1} certificate collection.", certificate, this.description);
						Collection.Add(new CertificateViewModel(certificate));
					}

					Logger.Info("Certificate collection for {0} has been updated from '{1}' to '{2}'.", this.description, originalCertificates.Any() ? string.Join(", ", originalCertificates.Select(certificateViewModel => certificateViewModel.Certificate)) : "<empty>", Collection.Any() ? string.Join(", ", Collection.Select(certificateViewModel => certificateViewModel.Certificate)) : "<empty>");
				}
			}
			catch (CertificateRetrievalException ex)
			{
				// Retrieval failures are logged and the collection keeps its previous contents.
				Logger.Error("Failed to update available {0} certificates. See the exception for details.", ex, this.description);
			}
			catch (Exception ex)
			{
				if (ex.IsCriticalException())
				{
					// Critical exceptions are rethrown; anything else is logged so one failed
					// refresh does not end the tool.
					throw;
				}

				Logger.Error("Failed to update available {0} certificates. See the exception for details.", ex, this.description);
			}
		}

		/// <summary>
		///		Performs loading of all certificates from the local machine.
		/// </summary>
		/// <returns>All certificates.</returns>
		private IEnumerable<ICertificate> DoLoadAllCertificates()
		{
			Logger.Verbose("Beginning queued operation to load all certificates for {0} certificate collection.", this.description);
			// Only personal certificates are loaded; each collection narrows them with its own
			// predicate.
			return this.certificateManager.GetAllPersonalCertificates();
		}

		#endregion
	}
}
