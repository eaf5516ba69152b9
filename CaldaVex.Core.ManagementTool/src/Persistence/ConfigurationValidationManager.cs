using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
	/// <summary>
	/// Provides the functionality to manage configuration validation in the management tool
	/// </summary>
	internal sealed class ConfigurationValidationManager
		: IConfigurationValidationManager
	{
		/// <summary>
		/// The factory used to create instances of <see cref="ConfigurationValidatorPackage"/>
		/// </summary>
		private readonly IConfigurationValidatorPackageFactory configurationValidatorPackageFactory;

		/// <summary>
		/// The configuration currently being managed
		/// </summary>
		private IConfiguration configuration;

		/// <summary>
		/// The state machine for this manager
		/// </summary>
		private readonly StateMachine<ConfigurationValidationManagerState> stateMachine;

		/// <summary>
		/// The current configuration validator package
		/// </summary>
		private ConfigurationValidatorPackage currentConfigurationValidatorPackage;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationValidationManager"/> class
		/// </summary>
		/// <param name="configurationValidatorPackageFactory">
		/// The factory used to create instances of <see cref="ConfigurationValidatorPackage"/>
		/// </param>
		public ConfigurationValidationManager(IConfigurationValidatorPackageFactory configurationValidatorPackageFactory)
		{
			// This factory is not null-checked here. A null factory fails only on the first
			// Initialize.
			this.configurationValidatorPackageFactory = configurationValidatorPackageFactory;

			// The lifecycle is one way: Initial, then Initializing, then Initialized. No other
			// transitions are registered, so the manager can be initialized at most once.
			var stateMachineFactory = new StateMachineFactory<ConfigurationValidationManagerState>(ConfigurationValidationManagerState.Initial);
			stateMachineFactory.When(ConfigurationValidationManagerState.Initial).CanTransition(ConfigurationValidationManagerState.Initializing);
			stateMachineFactory.When(ConfigurationValidationManagerState.Initializing).CanTransition(ConfigurationValidationManagerState.Initialized);
			this.stateMachine = stateMachineFactory.CreateStateMachine();
		}

		///<inheritdoc/>
		public event EventHandler<EventArgs> ValidatorsChanged;

		///<inheritdoc/>
		public event EventHandler<EventArgs> ValidationErrorsChanged;

		///<inheritdoc/>
		public IEnumerable<IValidationError> ValidationErrors { get; private set; }

		///<inheritdoc/>
		public IDataValidator<LicenseCollection, LicenseValidationErrorCode> LicenseDataValidator
		{
			get
			{
				// Getters throw while the state is Initial or Initializing, including during
				// DoInitialize. Once Initialized they return null only if the factory produced no
				// package.
				if (stateMachine.State != ConfigurationValidationManagerState.Initialized)
				{
					throw new InvalidOperationException("Cannot get the license data validator as the validators have not been initialized.");
				}
				return currentConfigurationValidatorPackage?.LicenseDataValidator;
			}
		}

		///<inheritdoc/>
		public IDataValidator<CaldaVex.Core.Common.Configuration.ICertificate, Host.Data.Configuration.CertificateValidationErrorCode> ServerSslCertificateValidator
		{
			get
			{
				if (stateMachine.State != ConfigurationValidationManagerState.Initialized)
				{
					throw new InvalidOperationException("Cannot get the server SSL certificate validator as the validators have not been initialized.");
				}
				return currentConfigurationValidatorPackage?.ServerSslCertificateValidator;
			}
		}

		///<inheritdoc/>
		public IDataValidator<CaldaVex.Core.Common.Configuration.ICertificate, Host.Data.Configuration.CertificateValidationErrorCode> TokenSigningCertificateValidator
		{
			get
			{
				if (stateMachine.State != ConfigurationValidationManagerState.Initialized)
				{
					throw new InvalidOperationException("Cannot get the token signing certificate validator as the validators have not been initialized.");
				}
				return currentConfigurationValidatorPackage?.TokenSigningCertificateValidator;
			}
		}

		///<inheritdoc/>
		public IUcmaConfigurationValidator UcmaConfigurationValidator
		{
			get
			{
				if (stateMachine.State != ConfigurationValidationManagerState.Initialized)
				{
					throw new InvalidOperationException($"Cannot get the UCMA configuration validator as the validators have not been initialized.");
				}
				return currentConfigurationValidatorPackage?.UcmaConfigurationValidator;
			}
		}

		///<inheritdoc/>
		public IGeneralConfigurationValidator GeneralConfigurationValidator
		{
			get
			{
				if (stateMachine.State != ConfigurationValidationManagerState.Initialized)
				{
					throw new InvalidOperationException($"Cannot get the general configuration validator as the validators have not been initialized.");
				}
				return currentConfigurationValidatorPackage?.GeneralConfigurationValidator;
			}
		}

		///<inheritdoc/>
		public void Initialize(IConfiguration configurationReference)
		{
			AssertionHelper.NotNull(configurationReference, nameof(configurationReference));

			// Moving to Initializing before any work makes a second Initialize call fail here,
			// because the state machine allows no transition back to Initial. If DoInitialize
			// throws, the state stays Initializing: Initialize cannot be retried and every
			// validator getter keeps throwing.
			if (!stateMachine.Transition(ConfigurationValidationManagerState.Initializing))
			{
				throw new InvalidOperationException($"Cannot initialize validation manager as it has already been initialized. The current state is '{stateMachine.State}'.");
			}

			DoInitialize(configurationReference);

			// The state must reach Initialized before the events are raised. Handlers typically
			// read the validator properties, which throw in any other state.
			stateMachine.Transition(ConfigurationValidationManagerState.Initialized);
			// Both events fire once at startup, so screens can pick up the first validators and
			// the first error list together.
			EventUtilities.SafeRaise(this, ref this.ValidatorsChanged, EventArgs.Empty);
			EventUtilities.SafeRaise(this, ref this.ValidationErrorsChanged, EventArgs.Empty);
		}

		///<inheritdoc/>
		public void NotifyConfigurationUpdated()
		{
			// get a new readonly version of the configuration so that when a new configuration validator package is created, it uses the latest data 
			// and not the data that existed at the time bound to the validators at creation

			IReadOnlyConfiguration readOnlyConfiguration = GetReadOnlyConfiguration();

			// This must run only after Initialize. Before that, configuration is null and the
			// getters used inside UpdateConfigurationPackage throw InvalidOperationException.
			UpdateConfigurationPackage(readOnlyConfiguration);

			// we dont get events from the readonly configuration being updated so need to revalidate ourselves

			ValidationErrors = currentConfigurationValidatorPackage.ConfigurationValidator.Validate(readOnlyConfiguration);
			// ValidationErrorsChanged is raised on every update, even when the resulting errors
			// match the previous ones. Only ValidatorsChanged is filtered.
			EventUtilities.SafeRaise(this, ref this.ValidationErrorsChanged, EventArgs.Empty);
		}

		/// <summary>
		/// Performs the start process
		/// </summary>
		/// <param name="initialConfiguration">The initial configuration</param>
		private void DoInitialize(IConfiguration initialConfiguration)
		{
			configuration = initialConfiguration;

			IReadOnlyConfiguration readOnlyConfiguration = GetReadOnlyConfiguration();

			// Validators are built from the same read-only view that is validated just after, so
			// their bound data and the checked data match at startup.
			ConfigurationValidatorPackage newConfigurationValidatorPackage = configurationValidatorPackageFactory.CreateConfigurationValidatorPackage(readOnlyConfiguration);

			currentConfigurationValidatorPackage = newConfigurationValidatorPackage;

			// The result is stored as returned. If it is a deferred sequence, it is enumerated
			// again each time subscribers read ValidationErrors.
			ValidationErrors = newConfigurationValidatorPackage.ConfigurationValidator.Validate(readOnlyConfiguration);
		}

		/// <summary>
		/// Gets a read-only view of the configuration
		/// </summary>
		/// <returns>The read-only configuration</returns>
		private IReadOnlyConfiguration GetReadOnlyConfiguration()
		{
			// A fresh ReadOnlyConfiguration is built on each call. It only wraps the section
			// objects currently held by configuration, so sections replaced later are picked up
			// only by the next call.
			return new ReadOnlyConfiguration(configuration.FoundationApiFeature, configuration.General, configuration.UcmaAdaptor,
				configuration.MobileChatFeature, configuration.WebClientFeature, configuration.AddIns, configuration.CallRouting, configuration.GroupAliases);
		}

		/// <summary>
		/// Updates the configuration validator package and notifies subscribers if required, that the validators have been changed
		/// </summary>
		/// <param name="readOnlyConfiguration">The read-only configuration</param>
		private void UpdateConfigurationPackage(IReadOnlyConfiguration readOnlyConfiguration)
		{
			// here we only fire change events for validators that directly depend on data referenced in the configuration, other config has no dependants currently

			ConfigurationValidatorPackage latestConfigurationValidatorPackage = configurationValidatorPackageFactory.CreateConfigurationValidatorPackage(readOnlyConfiguration);

			// UCMA
			IUcmaConfigurationValidator currentUcmaConfigurationValidator = UcmaConfigurationValidator;
			// The current validators are read through the properties before the package is
			// replaced below. Reading them afterwards would compare the new package with itself
			// and always suppress ValidatorsChanged.
			IUcmaConfigurationValidator latestUcmaConfigurationValidator = latestConfigurationValidatorPackage.UcmaConfigurationValidator;

			// General

			IGeneralConfigurationValidator currentGeneralConfigurationValidator = GeneralConfigurationValidator;
			IGeneralConfigurationValidator latestGeneralConfigurationValidator = latestConfigurationValidatorPackage.GeneralConfigurationValidator;

			// The package is replaced even when the event is suppressed, so later getters always
			// return validators bound to the latest read-only view.
			currentConfigurationValidatorPackage = latestConfigurationValidatorPackage;

			// now we only want to fire event if new validators been created, no point in doing this after every configuration change

			if (latestUcmaConfigurationValidator.Equals(currentUcmaConfigurationValidator) &&
			    latestGeneralConfigurationValidator.Equals(currentGeneralConfigurationValidator))
			{
				// Equals falls back to reference equality unless the validator types override it.
				// In that case, a factory that builds new instances each time makes this check
				// fail, and ValidatorsChanged fires on every update.
				return;
			}

			// Only the UCMA and general validators are compared. A change in the license or
			// certificate validators alone does not raise ValidatorsChanged.
			EventUtilities.SafeRaise(this, ref this.ValidatorsChanged, EventArgs.Empty);
		}
	}
}
