/*
 * Backs the UCMA adaptor page of the management tool by exposing one UcmaAdaptorConfiguration
 * object as bindable properties. Plain getters read the configuration directly, while many flag
 * getters ask the UCMA or general policies for the effective value. Each setter compares the new
 * value with the stored one and writes and reports only when it differs. The group chat pool list,
 * the certificate picker and two folder-browse commands copy user choices back into the
 * configuration. DoHandleConfigurationUpdate re-raises the dependent properties, and
 * AddPropertyToErrorMappings ties validation codes to property names so errors appear beside the
 * right fields.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Ucma
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows.Data;
	using System.Windows.Input;

	using Core.Common.Runtime;
	using Core.Common.Utilities;

	using Host.Data.Configuration;
	using Host.Data.Configuration.Ucma;
	using Host.Data.Configuration.General;

	using Infrastructure;

	using Model;
	using Validation;

	using Properties;

	internal sealed class UcmaAdaptorConfigurationViewModel : AbstractValidatingPageViewModel
	{
		/// <summary>
		/// The configuration being edited; every setter writes into this one object, so it is
		/// shared state for the whole page.
		/// </summary>
		private readonly UcmaAdaptorConfiguration ucmaAdaptorConfiguration;

		private readonly IReadOnlyGeneralConfiguration generalConfiguration;

		private readonly IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;

		private readonly IGeneralConfigurationPolicy generalConfigurationPolicy;

		private readonly ICertificateViewModelCollection certificates;

		private readonly IUcmaConfigurationPolicy ucmaConfigurationPolicy;

		private readonly SelectFolderViewModel selectFolderViewModel;

		/// <summary>
		/// A separate dialog model from selectFolderViewModel, so each browse command keeps its own
		/// title and folder value.
		/// </summary>
		private readonly SelectFolderViewModel selectPrivateFileTransferCacheViewModel;

		private readonly IMessageDisplayService displayService;

		/// <summary>
		/// The selected certificate row; only its thumbprint is stored in the configuration, so
		/// this field holds the view-side selection.
		/// </summary>
		private CertificateViewModel certificate;

		public UcmaAdaptorConfigurationViewModel(
			UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
			IReadOnlyGeneralConfiguration generalConfiguration,
			IConfigurationValidationManager configurationValidationManager,
			IConfigurationUpdateNotifier configurationUpdateNotifier,
			IActiveDirectoryManager activeDirectoryManager,
			IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
			IMessageDisplayService displayService,
			ICertificateViewModelCollection certificateViewModelCollection,
			IValidationErrorCodeProvider errorCodeProvider,
			IValidationErrorCodeFormatter errorCodeFormatter,
			IUcmaConfigurationPolicy ucmaConfigurationPolicy,
			IGeneralConfigurationPolicy generalConfigurationPolicy)
			: base(
				TextResources.UcmaAdaptorConfigurationTitle,
				TextResources.UcmaAdaptorConfigurationDescription,
				errorCodeFormatter,
				errorCodeProvider,
				configurationValidationManager,
				configurationUpdateNotifier)
		{
			// Fields are stored before the null checks run; activeDirectoryManager is only
			// checked, not stored.
			this.ucmaAdaptorConfiguration = ucmaAdaptorConfiguration;
			this.generalConfiguration = generalConfiguration;
			this.moduleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;
			this.displayService = displayService;
			this.generalConfigurationPolicy = generalConfigurationPolicy;
			certificates = certificateViewModelCollection;
			this.ucmaConfigurationPolicy = ucmaConfigurationPolicy;

			AssertionHelper.NotNull(ucmaAdaptorConfiguration, "ucmaAdaptorConfiguration");
			AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
			AssertionHelper.NotNull(activeDirectoryManager, "activeDirectoryManager");
			AssertionHelper.NotNull(displayService, "displayService");
			AssertionHelper.NotNull(certificateViewModelCollection, "certificateViewModelCollection");
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
			AssertionHelper.NotNull(ucmaConfigurationPolicy, "ucmaConfigurationPolicy");
			AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");

			// The three server version choices are offered in this order, each paired with its
			// display caption.
			IEnumerable<CaptionableViewModel<UcmaServerVersion>> serverVersions =
				EnumerableUtilities.CreateEnumerable(
					new CaptionableViewModel<UcmaServerVersion>(
						UcmaServerVersion.SkypeForBusiness2019,
						TextResources.SkypeForBusiness2019ServerVersionName),
					new CaptionableViewModel<UcmaServerVersion>(
						UcmaServerVersion.SkypeForBusiness2015,
						TextResources.SkypeForBusiness2015ServerVersionName),
					new CaptionableViewModel<UcmaServerVersion>(
						UcmaServerVersion.Lync2013,
						TextResources.Lync2013ServerVersionName));

			ServerVersions = new ListCollectionView(serverVersions.ToList());
			GroupChatPoolAddresses = new EditableItemViewModelCollection<PoolAddressViewModelItem>();

			// Blank or whitespace entries from the stored list are skipped, so the editable list
			// starts with real addresses only.
			foreach (string groupChatPoolAddress in ucmaAdaptorConfiguration.GroupChatPoolAddresses
				.Where(address => !string.IsNullOrWhiteSpace(address)))
			{
				GroupChatPoolAddresses.Add(new PoolAddressViewModelItem(groupChatPoolAddress));
			}

			IEnumerable<SipAuthenticationProtocols> supportedProtocols =
				EnumerableUtilities.CreateEnumerable(
					SipAuthenticationProtocols.Kerberos,
					SipAuthenticationProtocols.Ntlm);

			// Only Kerberos and NTLM are offered for the untrusted connection authentication
			// protocol.
			UntrustedConnectionAuthenticationProtocols = new ListCollectionView(supportedProtocols.ToList());

			this.selectFolderViewModel = new SelectFolderViewModel
			{
				Title = @"Select the repository directory"
			};

			this.selectPrivateFileTransferCacheViewModel = new SelectFolderViewModel
			{
				Title = @"Select the file transfer cache directory"
			};
			
			// Listeners are attached after the initial addresses are added, so loading the stored
			// list does not reach the handlers or rewrite the configuration.
			RegisterListenersForGroupChatPoolAddressesModifications();

			BrowseLocalPreferencesCommand = new ViewModelRelayCommand(BrowseForLocalPreferencesRepository);
			BrowsePrivateFileTransferCacheCommand = new ViewModelRelayCommand(BrowseForPrivateFileTransferCacheDirectory);
			// Registers the validation-code-to-property map during construction, before any
			// validation result is shown.
			AddPropertyToErrorMappings();
		}

		public string ServerName
		{
			get { return ucmaAdaptorConfiguration.ServerName; }
			set
			{
				// Ordinal comparison, so a change in letter case alone counts as a change and is
				// written.
				if (string.Equals(ucmaAdaptorConfiguration.ServerName, value, StringComparison.Ordinal))
				{
					return;
				}

				ucmaAdaptorConfiguration.ServerName = value;
				NotifyConfigurationChanged();
			}
		}

		public int ServerPort
		{
			get { return ucmaAdaptorConfiguration.ServerPort; }
			set
			{
				if (ucmaAdaptorConfiguration.ServerPort == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.ServerPort = value;
				NotifyConfigurationChanged();
			}
		}

		public int ListenPort
		{
			get { return ucmaAdaptorConfiguration.ListenPort; }
			set
			{
				if (ucmaAdaptorConfiguration.ListenPort == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.ListenPort = value;
				NotifyConfigurationChanged();
			}
		}

		public CollectionView ServerVersions { get; }

		public UcmaServerVersion SelectedServerVersion
		{
			get { return ucmaAdaptorConfiguration.ServerVersion; }
			set
			{
				if (ucmaAdaptorConfiguration.ServerVersion == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.ServerVersion = value;
				NotifyConfigurationChanged();
			}
		}

		public bool IsUntrustedConnectionTransportSecurityDisabled
		{
			get
			{
				// The getter shows the policy's effective value, but the setter compares against
				// the raw flag; for example, if the raw flag is true and the policy reports false,
				// the box shows false, and setting false still writes and notifies because the raw
				// value differs.
				return ucmaConfigurationPolicy.IsDisableUntrustedConnectionTransportSecurityEffectivelyEnabled(ucmaAdaptorConfiguration);
			}

			set
			{
				if (ucmaAdaptorConfiguration.IsUntrustedConnectionTransportSecurityDisabled == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.IsUntrustedConnectionTransportSecurityDisabled = value;
				NotifyConfigurationChanged();
			}
		}

		public string LookupServerAddress
		{
			get
			{
				return ucmaAdaptorConfiguration.LookupServerAddress;
			}

			set
			{
				if (string.Equals(ucmaAdaptorConfiguration.LookupServerAddress, value, StringComparison.Ordinal))
				{
					return;
				}

				ucmaAdaptorConfiguration.LookupServerAddress = value;
				NotifyConfigurationChanged();
			}
		}

		public CollectionView UntrustedConnectionAuthenticationProtocols { get; }

		public SipAuthenticationProtocols SelectedUntrustedConnectionAuthenticationProtocol
		{
			get { return ucmaAdaptorConfiguration.UntrustedConnectionAuthenticationProtocol; }
			set
			{
				if (ucmaAdaptorConfiguration.UntrustedConnectionAuthenticationProtocol == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.UntrustedConnectionAuthenticationProtocol = value;
				NotifyConfigurationChanged();
			}
		}

		public int IdleSessionTimeoutInSeconds
		{
			get
			{
				// Casting TotalSeconds to int drops fractions, so a stored 90.7 seconds shows as
				// 90.
				return (int)ucmaAdaptorConfiguration.IdleSessionTimeout.TotalSeconds;
			}

			set
			{
				// Setting 90 gives 00:01:30; if the stored value were 00:01:30.7, the two differ,
				// so the whole-second value replaces it and a change is reported.
				TimeSpan timeSpan = TimeSpan.FromSeconds(value);

				if (ucmaAdaptorConfiguration.IdleSessionTimeout == timeSpan)
				{
					return;
				}

				ucmaAdaptorConfiguration.IdleSessionTimeout = timeSpan;
				NotifyConfigurationChanged();
			}
		}

		public int AwaySessionTimeoutInSeconds
		{
			get
			{
				return (int)ucmaAdaptorConfiguration.AwaySessionTimeout.TotalSeconds;
			}

			set
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(value);

				if (ucmaAdaptorConfiguration.AwaySessionTimeout == timeSpan)
				{
					return;
				}

				ucmaAdaptorConfiguration.AwaySessionTimeout = timeSpan;
				NotifyConfigurationChanged();
			}
		}

		/// <summary>
		/// Exposes the shared collection directly, so a reload through UpdateAsync changes the rows
		/// the view binds to.
		/// </summary>
		public ObservableCollection<CertificateViewModel> Certificates => certificates.Collection;

		/// <summary>
		/// Visibility comes from whether private file transfer is available at all, and
		/// availability comes from whether it is effectively enabled; these are separate policy
		/// checks.
		/// </summary>
		public bool IsPrivateFileTransferCacheFieldVisible
		{
			get
			{
				return generalConfigurationPolicy
					.IsPrivateFileTransferAvailable(moduleConfigurationDependencyPolicy, generalConfiguration);
			}
		}

		public bool IsPrivateFileTransferCacheFieldAvailable
		{
			get
			{
				return generalConfigurationPolicy
					.IsPrivateFileTransferEffectivelyEnabled(moduleConfigurationDependencyPolicy, generalConfiguration);
			}
		}

		public string PrivateFileTransferCacheDirectory
		{
			get { return ucmaAdaptorConfiguration.PrivateFileTransferCacheDirectory; }
			set
			{
				if (string.Equals(ucmaAdaptorConfiguration.PrivateFileTransferCacheDirectory, value, StringComparison.Ordinal))
				{
					return;
				}

				ucmaAdaptorConfiguration.PrivateFileTransferCacheDirectory = value;
				NotifyConfigurationChanged();
			}
		}
		
		public CertificateViewModel Certificate
		{
			get { return certificate; }
			set
			{
				// The selection is stored first, before comparing with the configuration, so the
				// view keeps the chosen row even when the thumbprint is unchanged.
				certificate = value;

				// Clearing the selection erases the stored thumbprint only when one exists, so
				// clearing an already empty choice reports no configuration change.
				if(value == null && ucmaAdaptorConfiguration.CertificateThumbprint != null)
				{
					ucmaAdaptorConfiguration.CertificateThumbprint = null;
					NotifyConfigurationChanged();
				}
				else if(value != null && !value.Certificate.Thumbprint.Equals(ucmaAdaptorConfiguration.CertificateThumbprint, StringComparison.OrdinalIgnoreCase))
				{
					// Thumbprints are compared without regard to case; if the configuration holds
					// no thumbprint, Equals with null is false, so any chosen certificate is
					// written.
					ucmaAdaptorConfiguration.CertificateThumbprint = value.Certificate.Thumbprint;
					NotifyConfigurationChanged();
				}
				else
				{
					// Reached when nothing in the configuration changes, either because both sides
					// are empty or the thumbprints already match, so only the view is told the
					// selection moved.
					RaisePropertyChanged();
				}
			}
		}

		public bool IsAutoProvisioningEnabled
		{
			get
			{
				return ucmaConfigurationPolicy.IsAutoProvisioningEffectivelyEnabled(ucmaAdaptorConfiguration);
			}

			set
			{
				if (ucmaAdaptorConfiguration.IsAutoProvisioningEnabled == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.IsAutoProvisioningEnabled = value;
				NotifyConfigurationChanged();
			}
		}

		public string AutoProvisioningApplicationId
		{
			get
			{
				return ucmaAdaptorConfiguration.AutoProvisioningApplicationId;
			}

			set
			{
				if (string.Equals(ucmaAdaptorConfiguration.AutoProvisioningApplicationId, value, StringComparison.Ordinal))
				{
					return;
				}

				ucmaAdaptorConfiguration.AutoProvisioningApplicationId = value;
				NotifyConfigurationChanged();
			}
		}

		public bool IsGroupChatAutoProvisioningEnabled
		{
			get
			{
				return ucmaConfigurationPolicy.IsGroupChatAutoProvisioningEffectivelyEnabled(ucmaAdaptorConfiguration);
			}

			set
			{
				if (ucmaAdaptorConfiguration.IsGroupChatAutoProvisioningEnabled == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.IsGroupChatAutoProvisioningEnabled = value;
				NotifyConfigurationChanged();
			}
		}

		public bool ConnectToMultipleGroupChatPools
		{
			get
			{
				return ucmaAdaptorConfiguration.UseMultipleGroupChatPools;
			}

			set
			{
				if (ucmaAdaptorConfiguration.UseMultipleGroupChatPools == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.UseMultipleGroupChatPools = value;
				NotifyConfigurationChanged();
			}
		}

		public bool UseUntrustedConnection
		{
			get
			{
				return ucmaConfigurationPolicy.IsUseUntrustedConnectionEffectivelyEnabled(ucmaAdaptorConfiguration);
			}

			set
			{
				if (ucmaAdaptorConfiguration.UseUntrustedConnection == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.UseUntrustedConnection = value;
				NotifyConfigurationChanged();
				// Also re-announces the transport security flag, because its getter is evaluated
				// by the policy from this same configuration and may now give a different value.
				NotifyConfigurationChanged("IsUntrustedConnectionTransportSecurityDisabled");
			}
		}

		public string LocalPreferencesRepository
		{
			get
			{
				return ucmaAdaptorConfiguration.LocalPreferencesRepositoryDirectory;
			}

			set
			{
				if (string.Equals(ucmaAdaptorConfiguration.LocalPreferencesRepositoryDirectory, value, StringComparison.Ordinal))
				{
					return;
				}

				ucmaAdaptorConfiguration.LocalPreferencesRepositoryDirectory = value;
				NotifyConfigurationChanged();
			}
		}

		public string LocalServerHostname
		{
			get
			{
				return ucmaAdaptorConfiguration.LocalServerHostname;
			}

			set
			{
				if (string.Equals(ucmaAdaptorConfiguration.LocalServerHostname, value, StringComparison.Ordinal))
				{
					return;
				}

				ucmaAdaptorConfiguration.LocalServerHostname = value;
				NotifyConfigurationChanged();
			}
		}

		public ICommand BrowseLocalPreferencesCommand { get; }

		public ICommand BrowsePrivateFileTransferCacheCommand { get; }

		/// <summary>
		/// The read-only flags from here on are computed by the policies on every read, so they
		/// only refresh when DoHandleConfigurationUpdate raises their names.
		/// </summary>
		public bool IsAutoProvisioningAvailable
		{
			get
			{
				return ucmaConfigurationPolicy.IsAutoProvisioningAvailable(ucmaAdaptorConfiguration);
			}
		}

		public bool IsAutoProvisioningFieldEnabled
		{
			get
			{
				// Uses the same policy call as the IsAutoProvisioningEnabled getter, so the field
				// is enabled exactly when auto provisioning is effectively on.
				return ucmaConfigurationPolicy.IsAutoProvisioningEffectivelyEnabled(ucmaAdaptorConfiguration);
			}
		}

		public bool IsLookupServerAddressFieldEnabled
		{
			get
			{
				return ucmaConfigurationPolicy.IsLookupServerAddressAvailable(ucmaAdaptorConfiguration);
			}
		}

		public bool IsGroupChatMultiplePoolsFieldEnabled
		{
			get
			{
				return ucmaConfigurationPolicy.AreMultipleGroupChatPoolAddressesAvailable(ucmaAdaptorConfiguration);
			}
		}

		public bool IsTroubleshootingModePossible
		{
			get
			{
				return ucmaConfigurationPolicy.IsTroubleshootingModeApplicable(moduleConfigurationDependencyPolicy);
			}
		}

		public bool IsUntrustedConnectionTransportSecureFieldEnabled
		{
			get
			{
				// Uses the same check as the UseUntrustedConnection getter, so the transport
				// security field follows the effective untrusted connection state.
				return ucmaConfigurationPolicy.IsUseUntrustedConnectionEffectivelyEnabled(ucmaAdaptorConfiguration);
			}
		}

		public bool IsConversationHistoryLoadingSavingVisible
		{
			get
			{
				return ucmaConfigurationPolicy.IsConversationHistoryLoadingSavingApplicable(moduleConfigurationDependencyPolicy);
			}
		}

		public bool IsConversationHistorySavingAvailable
		{
			get
			{
				return ucmaConfigurationPolicy.IsConversationHistorySavingAvailable(moduleConfigurationDependencyPolicy, generalConfiguration);
			}
		}

		public bool IsConversationHistoryLoadingAvailable
		{
			get
			{
				return
					ucmaConfigurationPolicy.IsConversationHistoryLoadingAvailable(
						moduleConfigurationDependencyPolicy,
						ucmaAdaptorConfiguration,
						generalConfiguration);
			}
		}

		public bool IsDeclineIncomingConversationsWhileAwayFieldVisible
		{
			get
			{
				return ucmaConfigurationPolicy.IsDeclineIncomingConversationsWhileAwayApplicable(moduleConfigurationDependencyPolicy);
			}
		}

		public bool IsDeclineIncomingConversationsWhileAwayFieldEnabled
		{
			get
			{
				// Enabled state depends only on the general configuration, while the checkbox
				// value below also consults the UCMA configuration.
				return ucmaConfigurationPolicy.IsDeclineIncomingConversationsWhileAwayFieldAvailable(generalConfiguration);
			}
		}

		/// <summary>
		/// Edited through ItemEdited and CollectionChanged handlers, which rebuild the stored
		/// address list from this collection.
		/// </summary>
		public EditableItemViewModelCollection<PoolAddressViewModelItem> GroupChatPoolAddresses { get; }

		public bool IsDeclineIncomingConversationsWhileAwayEnabled
		{
			get
			{
				return
					ucmaConfigurationPolicy.IsDeclineIncomingConversationsWhileAwayFieldEffectivelyEnabled(
						generalConfiguration,
						ucmaAdaptorConfiguration);
			}

			set
			{
				if (ucmaAdaptorConfiguration.DeclineIncomingConversationsWhileAway == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.DeclineIncomingConversationsWhileAway = value;
				NotifyConfigurationChanged();
			}
		}

		public bool IsSecureConfigurationEnabled
		{
			get { return ucmaConfigurationPolicy.IsSecureConfigurationAvailable(ucmaAdaptorConfiguration); }
		}

		public bool IsConversationHistorySavingEnabled
		{
			get
			{
				return
					ucmaConfigurationPolicy.IsConversationHistorySavingEffectivelyEnabled(
						moduleConfigurationDependencyPolicy,
						ucmaAdaptorConfiguration,
						generalConfiguration);
			}

			set
			{
				if (ucmaAdaptorConfiguration.IsConversationHistorySavingEnabled == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.IsConversationHistorySavingEnabled = value;
				NotifyConfigurationChanged();
			}
		}

		public bool IsConversationHistoryLoadingEnabled
		{
			get
			{
				return
					ucmaConfigurationPolicy.IsConversationHistoryLoadingEffectivelyEnabled(
						moduleConfigurationDependencyPolicy,
						ucmaAdaptorConfiguration,
						generalConfiguration);
			}

			set
			{
				if (ucmaAdaptorConfiguration.IsConversationHistoryLoadingEnabled == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.IsConversationHistoryLoadingEnabled = value;
				NotifyConfigurationChanged();
			}
		}

		public override void Initialize()
		{
			// Base initialization runs first; certificate loading then starts without being
			// awaited, so Initialize returns before the certificate list is filled.
			base.Initialize();
			InitializeCertificates();
		}

		/// <summary>
		/// async void, so callers cannot await it; failures are caught here, logged and shown to
		/// the user instead of escaping.
		/// </summary>
		public async void ReloadCertificates()
		{
			try
			{
				// Unlike InitializeCertificates, a reload does not select a row from the stored
				// thumbprint afterwards.
				await certificates.UpdateAsync();
			}
			catch(Exception exception)
			{
				Core.Common.Logging.Logger.Error("Failed to update available certificates. See the exception for details.", exception);
				displayService.ShowError("Error updating available certificates", $"An error occurred when trying to update available certificates: '{exception}'.");
			}
		}

		/// <summary>
		/// Raises change notices for every property whose value depends on policies or on
		/// configuration that may change elsewhere; a new dependent property must be added here or
		/// its binding will show stale data.
		/// </summary>
		protected override void DoHandleConfigurationUpdate()
		{
			RaisePropertyChanged("IsGroupChatAutoProvisioningEnabled");
			RaisePropertyChanged("ConnectToMultipleGroupChatPools");
			RaisePropertyChanged("GroupChatPoolAddresses");
			RaisePropertyChanged("IsAutoProvisioningAvailable");
			RaisePropertyChanged("IsAutoProvisioningFieldEnabled");
			RaisePropertyChanged("IsAutoProvisioningEnabled");
			RaisePropertyChanged("IsLookupServerAddressFieldEnabled");
			RaisePropertyChanged("IsGroupChatMultiplePoolsFieldEnabled");
			RaisePropertyChanged("IsTroubleshootingModePossible");
			RaisePropertyChanged("IsUntrustedConnectionTransportSecureFieldEnabled");
			RaisePropertyChanged("IsConversationHistoryLoadingSavingVisible");
			RaisePropertyChanged("IsConversationHistoryLoadingAvailable");
			RaisePropertyChanged("IsConversationHistorySavingAvailable");
			RaisePropertyChanged("IsConversationHistoryLoadingEnabled");
			RaisePropertyChanged("IsConversationHistorySavingEnabled");
			RaisePropertyChanged("IsSecureConfigurationEnabled");
			RaisePropertyChanged("PrivateFileTransferCacheDirectory");
			RaisePropertyChanged("IsPrivateFileTransferCacheFieldVisible");
			RaisePropertyChanged("IsPrivateFileTransferCacheFieldAvailable");
			RaisePropertyChanged("IdleSessionTimeoutInSeconds");
			RaisePropertyChanged("AwaySessionTimeoutInSeconds");
			RaisePropertyChanged("IsDeclineIncomingConversationsWhileAwayEnabled");
			RaisePropertyChanged("IsDeclineIncomingConversationsWhileAwayFieldEnabled");
			RaisePropertyChanged("IsDeclineIncomingConversationsWhileAwayFieldVisible");
		}

		private async void InitializeCertificates()
		{
			try
			{
				await certificates.UpdateAsync();
				// Selects the row whose thumbprint matches the stored one, ignoring case; no match
				// or no stored thumbprint leaves the selection null, and going through the
				// Certificate setter then clears any stored thumbprint that found no match.
				Certificate = ucmaAdaptorConfiguration.CertificateThumbprint != null ? Certificates.FirstOrDefault(c => c.Certificate.Thumbprint.Equals(ucmaAdaptorConfiguration.CertificateThumbprint, StringComparison.OrdinalIgnoreCase)) : null;
			}
			catch (Exception exception)
			{
				// Same logging and message as ReloadCertificates, so a failure at first load looks
				// the same to the user.
				Core.Common.Logging.Logger.Error("Failed to update available certificates. See the exception for details.", exception);
				displayService.ShowError("Error updating available certificates", $"An error occurred when trying to update available certificates: '{exception}'.");
			}
		}

		private void RegisterListenersForGroupChatPoolAddressesModifications()
		{
			GroupChatPoolAddresses.ItemEdited += OnGroupChatPoolAddressItemEdited;
			GroupChatPoolAddresses.CollectionChanged += OnGroupChatPoolAddressCollectionChanged;
		}

		private void OnGroupChatPoolAddressItemEdited(
			object sender,
			ItemEditedEventArgs<PoolAddressViewModelItem> itemEditedEventArgs)
		{
			// The edited item is still in the collection, so the rebuild below includes its new
			// address.
			PoolAddressViewModelItem editedItem = itemEditedEventArgs.EditedItem;

			// Removing the item raises CollectionChanged with Remove, and that handler rewrites
			// the stored list, so no write is needed here.
			if (string.IsNullOrWhiteSpace(editedItem.Address))
			{
				// No address, remove item from collection.
				GroupChatPoolAddresses.Remove(editedItem);
				return;
			}

			// The duplicate check runs only when the address actually changed; for example, with
			// stored addresses a and b, editing b to a is reverted, while confirming b unchanged
			// falls through and rewrites the list.
			if (!string.Equals(editedItem.Address, editedItem.OldAddress, StringComparison.Ordinal) &&
				ucmaAdaptorConfiguration.GroupChatPoolAddresses.Contains(editedItem.Address))
			{
				// Address already configured, revert modification.
				editedItem.CancelEdit();
				return;
			}

			// The whole list is rebuilt from the view collection rather than patched, keeping
			// order and dropping blank entries.
			ucmaAdaptorConfiguration.GroupChatPoolAddresses =
				GroupChatPoolAddresses
					.Select(item => item.Address)
					.Where(address => !string.IsNullOrWhiteSpace(address))
					.ToList();

			// Passes the property name so the change is reported against the pool address list.
			NotifyConfigurationChanged("GroupChatPoolAddresses");
		}

		private void OnGroupChatPoolAddressCollectionChanged(
			object sender,
			System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// Only Remove and Reset update the configuration here; other actions such as Add leave
			// it alone, and a newly added row is written when its edit triggers the edit handler's
			// rebuild.
			switch (notifyCollectionChangedEventArgs.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					// OfType skips entries of any other type in the removed items.
					IEnumerable<PoolAddressViewModelItem> poolAddressModels =
						notifyCollectionChangedEventArgs.OldItems
							.OfType<PoolAddressViewModelItem>();

					// If none of the removed items is a pool address row, nothing is rewritten or
					// reported.
					if (!poolAddressModels.Any())
					{
						return;
					}

					// Rebuilt from what remains in the collection, with blank addresses filtered
					// out, as in the edit handler.
					ucmaAdaptorConfiguration.GroupChatPoolAddresses =
						GroupChatPoolAddresses
							.Select(item => item.Address)
							.Where(address => !string.IsNullOrWhiteSpace(address))
							.ToList();

					NotifyConfigurationChanged("GroupChatPoolAddresses");
					break;

				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
					// Reset carries no removed items, so the stored list is simply emptied.
					ucmaAdaptorConfiguration.GroupChatPoolAddresses = Enumerable.Empty<string>();
					NotifyConfigurationChanged("GroupChatPoolAddresses");
					break;
			}
		}

		private void BrowseForLocalPreferencesRepository()
		{
			// Clearing the folder first means a value left from an earlier browse cannot be
			// mistaken for a new choice.
			selectFolderViewModel.Folder = string.Empty;

			displayService.Show(selectFolderViewModel);

			// The folder is read right after Show returns; an empty result leaves the stored
			// repository path untouched, and a chosen path goes through the property setter so the
			// usual change check and notice apply.
			if (!string.IsNullOrEmpty(selectFolderViewModel.Folder))
			{
				LocalPreferencesRepository = selectFolderViewModel.Folder;
			}
		}

		private void BrowseForPrivateFileTransferCacheDirectory()
		{
			// Same pattern as BrowseForLocalPreferencesRepository, using its own dialog model and
			// the cache directory property.
			selectPrivateFileTransferCacheViewModel.Folder = string.Empty;

			displayService.Show(selectPrivateFileTransferCacheViewModel);

			if (!string.IsNullOrEmpty(selectPrivateFileTransferCacheViewModel.Folder))
			{
				PrivateFileTransferCacheDirectory = selectPrivateFileTransferCacheViewModel.Folder;
			}
		}

		private void AddPropertyToErrorMappings()
		{
			// The property name strings must match the property names exactly, or errors for that
			// code will not be shown beside any field.
			AddErrorMapping(UcmaValidationErrorCode.AutoprovisionApplicationIdNotSupplied, "AutoProvisioningApplicationId");
			AddErrorMapping(UcmaValidationErrorCode.AutoProvisioningNotSupported, "IsAutoProvisioningEnabled");
			AddErrorMapping(UcmaValidationErrorCode.GroupChatLookupServerAddressNotSpecified, "LookupServerAddress");
			AddErrorMapping(UcmaValidationErrorCode.GroupChatLookUpServerAddressNotValidSipUri, "LookupServerAddress");
			AddErrorMapping(UcmaValidationErrorCode.ServerNameNotSupplied, "ServerName");
			AddErrorMapping(UcmaValidationErrorCode.ServerPortInvalid, "ServerPort");
			AddErrorMapping(UcmaValidationErrorCode.ListenPortInvalid, "ListenPort");
			AddErrorMapping(UcmaValidationErrorCode.LocalServerHostnameNotSupplied, "LocalServerHostname");
			AddErrorMapping(UcmaValidationErrorCode.DebugModeEnabled, "UseUntrustedConnection");
			AddErrorMapping(UcmaValidationErrorCode.LocalPreferencesRepositoryPathNotSupplied, "LocalPreferencesRepository");
			AddErrorMapping(UcmaValidationErrorCode.PlatformCertificateNotSupplied, "Certificate");
			// Several codes can point to one property; both server version compatibility errors
			// appear on the server version selector.
			AddErrorMapping(UcmaValidationErrorCode.PrivateFileTransfersRequiresCompatibleUcmaServerVersion, "SelectedServerVersion");
			AddErrorMapping(UcmaValidationErrorCode.AudioModalityRequiresCompatibleUcmaServerVersion, "SelectedServerVersion");
			AddErrorMapping(UcmaValidationErrorCode.PrivateFileTransferCacheDirectoryInvalid, nameof(PrivateFileTransferCacheDirectory));
			AddErrorMapping(UcmaValidationErrorCode.InvalidIdleSessionTimeout, nameof(IdleSessionTimeoutInSeconds));
			AddErrorMapping(UcmaValidationErrorCode.InvalidAwaySessionTimeout, nameof(AwaySessionTimeoutInSeconds));
			// All three pool address codes land on the list as a whole, since individual rows have
			// no property of their own here.
			AddErrorMapping(UcmaValidationErrorCode.GroupChatPoolAddressesNotSpecified, "GroupChatPoolAddresses");
			AddErrorMapping(UcmaValidationErrorCode.GroupChatPoolAddressNotSpecified, "GroupChatPoolAddresses");
			AddErrorMapping(UcmaValidationErrorCode.GroupChatPoolAddressNotValidSipUri, "GroupChatPoolAddresses");
		}
	}
}
