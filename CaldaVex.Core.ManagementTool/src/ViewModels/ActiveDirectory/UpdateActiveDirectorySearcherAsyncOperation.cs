/*
 * Replaces the group searcher held in the shared ActiveDirectoryGroupSearchManagerStateProvider
 * with one built from the current configuration. The existing searcher is disposed and cleared
 * first, so searches started during the rebuild find none. The configuration is then validated,
 * resolved asynchronously into server details, turned into a searcher by the factory and
 * initialized. Only after initialization succeeds is the new searcher stored. An invalid
 * configuration or an ActiveDirectoryException ends the operation normally with a null result and
 * no searcher stored. Any other non-critical exception is passed on through CompleteWithException.
 */
using System;
using System.DirectoryServices.Protocols;
using System.Linq;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.Ucma;

namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
	internal sealed class UpdateActiveDirectorySearcherAsyncOperation : AbstractAsyncOperation<object>
	{
		private readonly IReadOnlyUcmaAdaptorConfiguration configuration;

		private readonly IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver;

		private readonly IDataValidator<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode> activeDirectoryConfigurationValidator;

		private readonly ILdapConnectionActiveDirectorySearcherFactory activeDirectorySearcherFactory;

		private readonly ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider;

		public UpdateActiveDirectorySearcherAsyncOperation(IReadOnlyUcmaAdaptorConfiguration configuration,
			IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver,
			IDataValidator<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode> activeDirectoryConfigurationValidator,
			ILdapConnectionActiveDirectorySearcherFactory activeDirectorySearcherFactory,
			ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider)
		{
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(activeDirectoryConfigurationResolver, "activeDirectoryConfigurationResolver");
			AssertionHelper.NotNull(activeDirectoryConfigurationValidator, "activeDirectoryConfigurationValidator");
			AssertionHelper.NotNull(activeDirectorySearcherFactory, "activeDirectorySearcherFactory");
			AssertionHelper.NotNull(groupSearchManagerStateProvider, "groupSearchManagerStateProvider");

			this.configuration = configuration;
			this.activeDirectoryConfigurationResolver = activeDirectoryConfigurationResolver;
			this.activeDirectoryConfigurationValidator = activeDirectoryConfigurationValidator;
			this.activeDirectorySearcherFactory = activeDirectorySearcherFactory;
			this.groupSearchManagerStateProvider = groupSearchManagerStateProvider;
		}

		protected override async void DoProcess()
		{
			ILdapConnectionActiveDirectorySearcher previousSearcher = this.groupSearchManagerStateProvider.ActiveDirectorySearcher;
			if (previousSearcher == null)
			{
				Logger.Verbose("Beginning processing operation to create an Active Directory searcher by validating and resolving the Active Directory configuration. There is currently no pre-existing searcher.");
			}
			else
			{
				Logger.Verbose("Beginning processing operation to create an Active Directory searcher by disposing and unsetting the current searcher '{0}'.", previousSearcher);

				previousSearcher.Dispose();

				// Cleared right after disposal so the provider never hands out a disposed
				// searcher, and so any early exit below leaves it null.
				this.groupSearchManagerStateProvider.ActiveDirectorySearcher = null;
			}

			var validationErrors = this.activeDirectoryConfigurationValidator.Validate(this.configuration);
			// A missing restricted group (the one being searched for) alone does not stop the update; any other validation error stops it
			// with the searcher left null.
			if (validationErrors.Any(validationError => validationError.ErrorCode != UcmaValidationErrorCode.ActiveDirectoryRestrictedMembershipGroupIsNotSpecified))
			{
				// All validation errors, including the tolerated one, are joined into the log
				// message.
				Logger.Warn("Unable to update the Active Directory searcher for the group search manager as the current configuration is not valid with errors '{0}'.", string.Join(", ", validationErrors));

				// An invalid configuration does not fail the operation: it completes with null and
				// no searcher is stored.
				CompleteWithResult(null);
				return;
			}

			try
			{
				// The configuration is resolved into the host, port, timeout, naming context and
				// global catalog setting used below.
				ActiveDirectoryConfiguration activeDirectoryConfiguration = await this.activeDirectoryConfigurationResolver.ResolveConfigurationAsync(this.configuration);

				Logger.Verbose("Creating and initializing a new Active Directory searcher using the resolved Active Directory configuration '{0}' as part of updating the group search manager Active Directory searcher.", activeDirectoryConfiguration);

				// GCRequired is passed when the resolved configuration requires a global catalog;
				// otherwise DirectoryServicesRequired is passed.
				ILdapConnectionActiveDirectorySearcher searcher = this.activeDirectorySearcherFactory.CreateActiveDirectorySearcher(activeDirectoryConfiguration.ServerHostName, activeDirectoryConfiguration.ServerPort, activeDirectoryConfiguration.Timeout, activeDirectoryConfiguration.IsGlobalCatalogRequired ? LocatorFlags.GCRequired : LocatorFlags.DirectoryServicesRequired, activeDirectoryConfiguration.NamingContext);

				// If initialization throws, control goes to the catch blocks before the provider
				// is set, so searches never receive an uninitialized searcher.
				await searcher.InitializeAsync();

				Logger.Verbose("Handling completion of initialization of Active Directory searcher '{0}' by setting as the group search manager Active Directory searcher and declaring the update operation completed.", searcher);

				this.groupSearchManagerStateProvider.ActiveDirectorySearcher = searcher;

				Logger.Info("The group search manager Active Directory searcher has been set as '{0}' using resolved configuration '{1}'.", searcher, activeDirectoryConfiguration);

				// If the operation was already completed elsewhere, the new searcher is unset from
				// the state provider and disposed here.
				if (!CompleteWithResult(null))
				{
					Logger.Verbose("Disposing the newly initialized Active Directory searcher '{0}' as the operation to update the searcher has already been completed.", searcher);

					// The searcher is unset only if the provider still holds this one, so a
					// searcher stored by another update in the meantime is left in place.
					if (this.groupSearchManagerStateProvider.ActiveDirectorySearcher == searcher)
					{
						this.groupSearchManagerStateProvider.ActiveDirectorySearcher = null;
					}

					searcher.Dispose();
				}
			}
			catch (ActiveDirectoryException exception)
			{
				// A connection failure completes normally with null, leaving the provider without
				// a searcher until the next update.
				Logger.Error("Failed to update the Active Directory searcher for the group search manager as connecting to the Active Directory server failed. See the exception for details.", exception);

				CompleteWithResult(null);
			}
			catch (Exception exception)
			{
				// Critical exceptions are rethrown; any other exception is passed to the caller
				// through CompleteWithException.
				if (exception.IsCriticalException())
				{
					throw;
				}

				CompleteWithException(exception);
			}
		}
	}
}
