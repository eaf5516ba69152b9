namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;

	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Host.Data.Configuration;
	using CaldaVex.Core.Host.Data.Configuration.General;
	using CaldaVex.Core.Host.Data.Configuration.Ucma;
	using CaldaVex.Core.ManagementTool.Model;
	using CaldaVex.Core.ManagementTool.Properties;
	using CaldaVex.Core.ManagementTool.ViewModels.Validation;

	/// <summary>
	/// A view model for representing exchange configuration.
	/// </summary>
	internal sealed class ExchangeConfigurationViewModel : AbstractValidatingPageViewModel
	{
		#region Fields

		/// <summary>
		///		The general configuration used internally by the SIP core.
		/// </summary>
		private readonly IReadOnlyGeneralConfiguration generalConfiguration;

		/// <summary>
		///		The policy for the general configuration used internally by the SIP core.
		/// </summary>
		private readonly IGeneralConfigurationPolicy generalConfigurationPolicy;

		/// <summary>
		///		The UCMA adaptor configuration.
		/// </summary>
		private readonly UcmaAdaptorConfiguration ucmaAdaptorConfiguration;

		/// <summary>
		///		The dependency policy for the module configurations.
		/// </summary>
		private readonly IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;

		/// <summary>
		///		The configuration policy for the UCMA adaptor.
		/// </summary>
		private readonly IUcmaConfigurationPolicy ucmaConfigurationPolicy;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ExchangeConfigurationViewModel"/> class.
		/// </summary>
		/// <param name="ucmaAdaptorConfiguration">The UCM adaptor configuration.</param>
		/// <param name="ucmaConfigurationPolicy">The UCM adaptor configuration policy.</param>
		/// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
		/// <param name="generalConfigurationPolicy">The configuration policy for the general configuration used internally by the SIP core.</param>
		/// <param name="generalConfiguration">The general configuration used internally by the SIP core.</param>
		/// <param name="errorCodeProvider">The validation error code provider.</param>
		/// <param name="errorCodeFormatter">The validation error code formatter.</param>
		/// <param name="configurationValidationManager">The configuration validation manager.</param>
		/// <param name="configurationUpdateNotifier">The configuration update notifier.</param>
		public ExchangeConfigurationViewModel(
			UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
			IUcmaConfigurationPolicy ucmaConfigurationPolicy,
			IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
			IGeneralConfigurationPolicy generalConfigurationPolicy,
			IReadOnlyGeneralConfiguration generalConfiguration,
			IValidationErrorCodeProvider errorCodeProvider,
			IValidationErrorCodeFormatter errorCodeFormatter,
			IConfigurationValidationManager configurationValidationManager,
			IConfigurationUpdateNotifier configurationUpdateNotifier)
			: base(TextResources.ExchangeConfigurationTitle, TextResources.ExchangeConfigurationDescription, errorCodeFormatter, errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
		{
			// Validate parameters are not null.
			AssertionHelper.NotNull(ucmaAdaptorConfiguration, "ucmaAdaptorConfiguration");
			// The policy and configuration objects are all consulted by the property getters, so a
			// missing one would fail later at binding time rather than here.
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
			AssertionHelper.NotNull(ucmaConfigurationPolicy, "ucmaConfigurationPolicy");
			AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
			AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");

			// Assign to internal storage.
			this.ucmaAdaptorConfiguration = ucmaAdaptorConfiguration;
			this.moduleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;
			this.ucmaConfigurationPolicy = ucmaConfigurationPolicy;
			this.generalConfigurationPolicy = generalConfigurationPolicy;
			this.generalConfiguration = generalConfiguration;

			// Map autodiscover URLs in to view models.
			AutodiscoverUrls = new EditableItemViewModelCollection<AutodiscoverUrl>();
			// Null and empty entries are skipped, so the grid never shows blank rows from stored
			// configuration.
			foreach (string url in this.ucmaAdaptorConfiguration.ExchangeAutodiscoverUrls.Where(url => !string.IsNullOrEmpty(url)))
			{
				AutodiscoverUrls.Add(new AutodiscoverUrl(url));
			}

			// Listeners are attached after the initial fill, so loading the stored URLs does not
			// write the configuration back or report a change.
			RegisterListenersForAutodiscoverServiceUrlModifications();

			// These map validation codes to the property names used for binding; the names must
			// match the property names exactly or the errors will not reach the fields.
			AddErrorMapping(UcmaValidationErrorCode.ExchangeWebServicesUrlInvalid, "ExchangeWebServicesUrl");
			AddErrorMapping(UcmaValidationErrorCode.ExchangeWebServicesUrlNotSupplied, "ExchangeWebServicesUrl");
			AddErrorMapping(UcmaValidationErrorCode.ExchangeAutodiscoverUrlNotSupplied, "AutodiscoverUrls");
			AddErrorMapping(UcmaValidationErrorCode.ExchangeAutodiscoverUrlsNotSupplied, "AutodiscoverUrls");
			AddErrorMapping(UcmaValidationErrorCode.ExchangeAutodiscoverUrlInvalid, "AutodiscoverUrls");
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the Exchange Web Services URL.
		/// </summary>
		public string ExchangeWebServicesUrl
		{
			get
			{
				// When the policy says the URL is not required the field shows null, but the
				// stored value is kept so it comes back once the field is enabled again.
				return IsExchangeWebServicesUrlEnabled ? ucmaAdaptorConfiguration.ExchangeWebServicesUrl : null;
			}
			set
			{
				// Ordinal comparison means a change of case alone still counts as an edit and is
				// written back.
				if (string.Equals(ucmaAdaptorConfiguration.ExchangeWebServicesUrl, value, StringComparison.Ordinal))
				{
					return;
				}

				ucmaAdaptorConfiguration.ExchangeWebServicesUrl = value;
				NotifyConfigurationChanged("ExchangeWebServicesUrl");
			}
		}

		/// <summary>
		/// Gets or sets whether the default Exchange Autodiscover URL's are used.
		/// </summary>
		public bool UseDefaultExchangeAutodiscoverUrls
		{
			get
			{
				// The getter reports the effective state from the policy while the setter writes
				// the raw flag, so a set value may read back differently when dependencies
				// override it.
				return ucmaConfigurationPolicy.IsUsingDefaultExchangeAutodiscoverUrlsEffectivelyEnabled(moduleConfigurationDependencyPolicy, ucmaAdaptorConfiguration, generalConfigurationPolicy, generalConfiguration);
			}
			set
			{
				// The comparison is against the stored flag, not the effective value, so a
				// redundant set raises no change notification.
				if (ucmaAdaptorConfiguration.UseDefaultExchangeAutodiscoverUrls == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.UseDefaultExchangeAutodiscoverUrls = value;
				NotifyConfigurationChanged("UseDefaultExchangeAutodiscoverUrls");
			}
		}

		/// <summary>
		/// Gets or sets whether Exchange Web Services autodiscovery is enabled.
		/// </summary>
		public bool IsExchangeWebServicesAutodiscoveryEnabled
		{
			get
			{
				// As with the default URLs, the getter is policy-derived and may differ from the
				// stored flag the setter compares against.
				return ucmaConfigurationPolicy.IsExchangeWebServicesAutodiscoveryEffectivelyEnabled(moduleConfigurationDependencyPolicy, ucmaAdaptorConfiguration, generalConfigurationPolicy, generalConfiguration);
			}
			set
			{
				if (ucmaAdaptorConfiguration.IsExchangeWebServicesAutodiscoveryEnabled == value)
				{
					return;
				}

				ucmaAdaptorConfiguration.IsExchangeWebServicesAutodiscoveryEnabled = value;
				NotifyConfigurationChanged("IsExchangeWebServicesAutodiscoveryEnabled");
			}
		}

		/// <summary>
		/// Gets whether Exchange Web Services configuration is enabled.
		/// </summary>
		public bool IsExchangeConfigurationEnabled
		{
			get
			{
				return ucmaConfigurationPolicy.IsExchangeConnectivityRequired(moduleConfigurationDependencyPolicy, ucmaAdaptorConfiguration, generalConfigurationPolicy, generalConfiguration);
			}
		}

		/// <summary>
		/// Gets whether the Exchange Web Services URL is enabled.
		/// </summary>
		public bool IsExchangeWebServicesUrlEnabled
		{
			get
			{
				return ucmaConfigurationPolicy.IsExchangeWebServicesUrlRequired(moduleConfigurationDependencyPolicy, ucmaAdaptorConfiguration, generalConfigurationPolicy, generalConfiguration);
			}
		}

		/// <summary>
		/// Gets whether the exchange autodiscover URLs are enabled.
		/// </summary>
		public bool AreAutodiscoverUrlsEnabled
		{
			get
			{
				return ucmaConfigurationPolicy.AreExchangeAutodiscoverUrlsRequired(moduleConfigurationDependencyPolicy, ucmaAdaptorConfiguration, generalConfigurationPolicy, generalConfiguration);
			}
		}

		/// <summary>
		/// Gets the autodiscoverUrls view models.
		/// </summary>
		public EditableItemViewModelCollection<AutodiscoverUrl> AutodiscoverUrls { get; }

		#endregion

		#region Protected Methods

		/// <summary>
		/// Handles updates to the configuration.
		/// </summary>
		protected override void DoHandleConfigurationUpdate()
		{
			// Enablement properties are raised first so bound controls change state before the
			// values that depend on them are refreshed.
			RaisePropertyChanged("IsExchangeConfigurationEnabled");
			RaisePropertyChanged("IsExchangeWebServicesUrlEnabled");

			RaisePropertyChanged("ExchangeWebServicesUrl");
			RaisePropertyChanged("UseDefaultExchangeAutodiscoverUrls");
			RaisePropertyChanged("IsExchangeWebServicesAutodiscoveryEnabled");
			RaisePropertyChanged("AreAutodiscoverUrlsEnabled");
		}

		#endregion

		#region Private Methods

		/// <summary>
		///     Handles a collection change of autodiscover URL's.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="notifyCollectionChangedEventArgs">The event arguments.</param>
		private void OnAutodiscoverUrlsCollectionChanged(
			object sender,
			NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			switch (notifyCollectionChangedEventArgs.Action)
			{
				case NotifyCollectionChangedAction.Remove:
					// Only Remove and Reset are handled here; additions and edits reach the
					// configuration through the item-edited handler once an edit is committed.
					IEnumerable<AutodiscoverUrl> remove = notifyCollectionChangedEventArgs.OldItems.OfType<AutodiscoverUrl>();
					if (!remove.Any())
					{
						// No data to remove.
						return;
					}

					// The whole list is rebuilt from the collection, so the configuration always
					// mirrors the current rows in order.
					ucmaAdaptorConfiguration.ExchangeAutodiscoverUrls = AutodiscoverUrls.Select(item => item.Url).ToList();
					NotifyConfigurationChanged("AutodiscoverUrls");
					break;

				case NotifyCollectionChangedAction.Reset:
					// A Reset event no longer carries the removed items, so the stored list is
					// cleared outright.
					ucmaAdaptorConfiguration.ExchangeAutodiscoverUrls = Enumerable.Empty<string>();
					NotifyConfigurationChanged("AutodiscoverUrls");
					break;
			}
		}

		/// <summary>
		///		Registers listeners for modifications to the autodiscover URL's.
		/// </summary>
		private void RegisterListenersForAutodiscoverServiceUrlModifications()
		{
			AutodiscoverUrls.ItemEdited += OnAutodiscoverUrlsItemEdited;
			// Both hooks are needed: edits cover new or changed rows, collection changes cover
			// deletions.
			AutodiscoverUrls.CollectionChanged += OnAutodiscoverUrlsCollectionChanged;
		}

		/// <summary>
		///		Handles an item in the collection being edited.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="itemEditedEventArgs">The event arguments.</param>
		private void OnAutodiscoverUrlsItemEdited(object sender, ItemEditedEventArgs<AutodiscoverUrl> itemEditedEventArgs)
		{
			AutodiscoverUrl item = itemEditedEventArgs.EditedItem;

			// Prevent duplicates.
			if (!string.Equals(item.Url, item.OldUrl, StringComparison.Ordinal) &&
				ucmaAdaptorConfiguration.ExchangeAutodiscoverUrls.Contains(item.Url))
			{
				// Cancelling restores the item's earlier value, and the stored list is left
				// unchanged.
				item.CancelEdit();
			}
			else
			{
				// Blank rows, such as a new row committed empty, are filtered out before storing.
				ucmaAdaptorConfiguration.ExchangeAutodiscoverUrls = (from autodiscoverUrl in AutodiscoverUrls select autodiscoverUrl.Url).Where(url => !string.IsNullOrEmpty(url)).ToList();
				NotifyConfigurationChanged("AutodiscoverUrls");
			}
		}

		#endregion
	}
}
