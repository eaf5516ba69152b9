using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
	/// <summary>
	///     The view model for the license configuration page.
	/// </summary>
	internal sealed class LicenseConfigurationViewModel : AbstractValidatingPageViewModel
	{
		/// <summary>
		/// The name of the <see cref="HasLicense" /> property.
		/// </summary>
		private const string hasLicensePropertyName = "HasLicense";

		/// <summary>
		///     The general configuration being updated.
		/// </summary>
		private readonly CloneableGeneralConfiguration configuration;

		/// <summary>
		///     A helper of license tokens.
		/// </summary>
		private readonly ILicenseTokenHandler licenseTokenHandler;

		/// <summary>
		/// The display service.
		/// </summary>
		private readonly IMessageDisplayService displayService;

		/// <summary>
		/// The license message formatter.
		/// </summary>
		private readonly ILicenseMessageFormatter licenseMessageFormatter;

		/// <summary>
		/// The details of the installed license.
		/// </summary>
		private System.Collections.Generic.IEnumerable<string> licenseDetails;

		/// <summary>
		/// The expiry date of the installed license.
		/// </summary>
		private DateTimeOffset? licenseExpiryDate;

		/// <summary>
		/// The holder of the installed license.
		/// </summary>
		private string licenseHolder;

		/// <summary>
		/// Whether to show an enabled users counter.
		/// </summary>
		private bool showEnabledUsersCounter;

		/// <summary>
		/// Whether or not a license has been installed.
		/// </summary>
		private bool hasLicense;

		/// <summary>
		///     The utilities related to file operations.
		/// </summary>
		private readonly IFileUtilities fileUtilities;

		/// <summary>
		///     The view model which needs to run to open a file.
		/// </summary>
		private readonly OpenFileViewModel openFileViewModel;

		/// <summary>
		/// The license configuration validator.
		/// </summary>
		private readonly IConfigurationValidationManager configurationValidationManager;

		/// <summary>
		/// The effective licensed device capacity calculator.
		/// </summary>
		private readonly IEffectiveLicensedCapacityCalculator effectiveLicensedDeviceCapacityCalculator;

		/// <summary>
		/// The effective licensed user capacity calculator.
		/// </summary>
		private readonly IEffectiveLicensedCapacityCalculator effectiveLicensedUserCapacityCalculator;

		/// <summary>
		///     Initialises a new instance of the LicenseConfigurationViewModel class.
		/// </summary>
		/// <param name="configuration">The general configuration to update.</param>
		/// <param name="licenseTokenHandler">A helper for handling license tokens.</param>
		/// <param name="fileUtilities">The utilities related to file operations.</param>
		/// <param name="displayService">The display service.</param>
		/// <param name="openFileViewModel">The view model which needs to run to open a file.</param>
		/// <param name="effectiveLicensedDeviceCapacityCalculator">The effective licensed device capacity calculator.</param>
		/// <param name="effectiveLicensedUserCapacityCalculator">The effective licensed user capacity calculator.</param>
		/// <param name="licenseMessageFormatter">The license message formatter.</param>
		/// <param name="enabledUsersCountWorkflowViewModel">The view model for the enabled users counter workflow.</param>
		/// <param name="errorCodeProvider">The validation error code provider.</param>
		/// <param name="errorCodeFormatter">The validation error code formatter.</param>
		/// <param name="configurationValidationManager">The configuration validation manager.</param>
		/// <param name="configurationUpdateNotifier">The configuration update notifier.</param>
		public LicenseConfigurationViewModel(
			CloneableGeneralConfiguration configuration,
			ILicenseTokenHandler licenseTokenHandler,
			IFileUtilities fileUtilities,
			IMessageDisplayService displayService,
			OpenFileViewModel openFileViewModel,
			IEffectiveLicensedCapacityCalculator effectiveLicensedDeviceCapacityCalculator,
			IEffectiveLicensedCapacityCalculator effectiveLicensedUserCapacityCalculator,
			ILicenseMessageFormatter licenseMessageFormatter,
			EnabledUsersCountWorkflowViewModel enabledUsersCountWorkflowViewModel,
			IValidationErrorCodeProvider errorCodeProvider,
			IValidationErrorCodeFormatter errorCodeFormatter,
			IConfigurationValidationManager configurationValidationManager,
			IConfigurationUpdateNotifier configurationUpdateNotifier)
			: base(
				TextResources.LicenseConfigurationTitle,
				TextResources.LicenseConfigurationDescription,
				errorCodeFormatter,
				errorCodeProvider,
				configurationValidationManager,
				configurationUpdateNotifier)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));
			AssertionHelper.NotNull(licenseTokenHandler, nameof(licenseTokenHandler));
			AssertionHelper.NotNull(fileUtilities, nameof(fileUtilities));
			AssertionHelper.NotNull(openFileViewModel, nameof(openFileViewModel));
			AssertionHelper.NotNull(configurationValidationManager, nameof(configurationValidationManager));
			AssertionHelper.NotNull(effectiveLicensedDeviceCapacityCalculator, nameof(effectiveLicensedDeviceCapacityCalculator));
			AssertionHelper.NotNull(effectiveLicensedUserCapacityCalculator, nameof(effectiveLicensedUserCapacityCalculator));
			AssertionHelper.NotNull(licenseMessageFormatter, nameof(licenseMessageFormatter));
			AssertionHelper.NotNull(enabledUsersCountWorkflowViewModel, nameof(enabledUsersCountWorkflowViewModel));

			this.configuration = configuration;
			this.licenseTokenHandler = licenseTokenHandler;
			this.fileUtilities = fileUtilities;
			this.displayService = displayService;
			this.openFileViewModel = openFileViewModel;
			this.configurationValidationManager = configurationValidationManager;
			this.effectiveLicensedDeviceCapacityCalculator = effectiveLicensedDeviceCapacityCalculator;
			this.effectiveLicensedUserCapacityCalculator = effectiveLicensedUserCapacityCalculator;
			this.licenseMessageFormatter = licenseMessageFormatter;
			this.EnabledUsersCountWorkflowViewModel = enabledUsersCountWorkflowViewModel;

			this.LoadCommand = new ViewModelRelayCommand(this.Load);

			// Unsubscribed in Dispose; the open file view model is injected and may outlive this
			// page, so the handler must be removed to stop a disposed page reacting to selections.
			this.openFileViewModel.FileSelected += this.OnFileSelected;

			// Links the LicenseTokenNotSpecified validation error to the HasLicense property so the error is
			// displayed next to that field.
			this.AddErrorMapping(GeneralValidationErrorCode.LicenseTokenNotSpecified, LicenseConfigurationViewModel.hasLicensePropertyName);
		}

		/// <summary>
		/// The license token being displayed and updated.
		/// </summary>
		public string LicenseToken
		{
			get => this.configuration.LicenseToken;

			set
			{
				// Setting the same token again, compared ordinally, raises no change notification,
				// so reloading an identical file does not flag a configuration change.
				if (this.configuration.LicenseToken?.Equals(value, StringComparison.Ordinal) == true)
				{
					return;
				}

				this.configuration.LicenseToken = value;
				this.NotifyConfigurationChanged(nameof(this.LicenseToken));
			}
		}

		/// <summary>
		/// Details of the installed license.
		/// This field is read only, the license token is used to update this.
		/// </summary>
		public System.Collections.Generic.IEnumerable<string> LicenseDetails
		{
			get => this.licenseDetails;
			set
			{
				this.licenseDetails = value;
				this.RaisePropertyChanged(nameof(this.LicenseDetails));
			}
		}

		/// <summary>
		/// The expiry date of the installed license.
		/// This field is read only, the license token is used to update this.
		/// </summary>
		public DateTimeOffset? LicenseExpiryDate
		{
			get => this.licenseExpiryDate;
			set
			{
				if (this.licenseExpiryDate == value)
				{
					return;
				}

				this.licenseExpiryDate = value;
				this.RaisePropertyChanged(nameof(this.LicenseExpiryDate));
			}
		}

		/// <summary>
		/// Whether or not a license has been installed.
		/// This field is read only, the license token is used to update this.
		/// </summary>
		public bool HasLicense
		{
			get => this.hasLicense;
			set
			{
				if (this.hasLicense == value)
				{
					return;
				}

				this.hasLicense = value;
				this.RaisePropertyChanged(LicenseConfigurationViewModel.hasLicensePropertyName);
			}
		}

		/// <summary>
		/// The holder of the installed license.
		/// This field is read only, the license token is used to update this.
		/// </summary>
		public string LicenseHolder
		{
			get => this.licenseHolder;
			set
			{
				if (string.Equals(this.licenseHolder, value, StringComparison.Ordinal))
				{
					return;
				}

				this.licenseHolder = value;
				this.RaisePropertyChanged(nameof(this.LicenseHolder));
			}
		}

		/// <summary>
		/// Whether to show an enabled users counter.
		/// This field is read only, the license token is used to update this.
		/// </summary>
		public bool ShowEnabledUsersCounter
		{
			get => this.showEnabledUsersCounter;
			set
			{
				if (this.showEnabledUsersCounter == value)
				{
					return;
				}

				this.showEnabledUsersCounter = value;
				this.RaisePropertyChanged(nameof(this.ShowEnabledUsersCounter));
			}
		}

		/// <summary>
		/// The view model for the enabled users counter workflow.
		/// </summary>
		public EnabledUsersCountWorkflowViewModel EnabledUsersCountWorkflowViewModel
		{
			get;
		}

		/// <summary>
		///     Gets the command which loads a new license file.
		/// </summary>
		public ICommand LoadCommand
		{
			get;
		}

		/// <summary>
		/// Initialises the whole view model.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// With no stored token the display properties keep their defaults and HasLicense stays
			// false, which the NoLicense error mapping then reports against HasLicense.
			if (string.IsNullOrEmpty(this.configuration.LicenseToken))
			{
				Logger.Verbose("Skipping setting license properties as there is no pre-configured license token.");
				return;
			}

			Logger.Verbose("Setting license properties for the pre-configured license token.");
			// The result is ignored here because loading the stored token should not mark the page
			// dirty; a stored token that no longer validates only shows an error.
			this.TrySetLicensePropertiesFromLicenseToken(this.configuration.LicenseToken);
		}

		/// <summary>
		///     Disposes of all associated resources.
		/// </summary>
		/// <param name="disposing">
		///     True if the method is being called from the public 'Dispose' method, or false if it is being
		///     called from the finaliser.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Only the event subscription is released; the injected dependencies are not owned by
			// this page and are left alone.
			this.openFileViewModel.FileSelected -= this.OnFileSelected;
		}

		/// <summary>
		/// Called when the configuration needs to be updated.
		/// </summary>
		protected override void DoHandleConfigurationUpdate()
		{
			// HasLicense is raised again after a configuration update so that its validation error
			// mapping is re-evaluated even though the value itself may not have changed.
			this.RaisePropertyChanged(LicenseConfigurationViewModel.hasLicensePropertyName);
		}

		/// <summary>
		///     Loads a new license file.
		/// </summary>
		private void Load()
		{
			Logger.Verbose("Handling request to load a new license file by showing the open file dialog.");
			this.displayService.Show(this.openFileViewModel);
		}

		/// <summary>
		///     Handles a file being selected.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="eventArgs">The event arguments.</param>
		private async void OnFileSelected(object sender, EventArgs eventArgs)
		{
			// The dialog may raise FileSelected with no file, for example when it is cancelled;
			// nothing is changed in that case.
			if (string.IsNullOrEmpty(this.openFileViewModel.File))
			{
				Logger.Verbose("Ignoring license file selection changed as the new license file path is empty.");
				return;
			}

			var filePath = this.openFileViewModel.File;
			Logger.Verbose("Handling selection of license file '{0}' by reading the file contents.", filePath);
			try
			{
				// The stream from the file utilities is disposed with the reader, so the file is
				// released even when reading or validation throws.
				using (var reader = new StreamReader(this.fileUtilities.OpenFileForReading(filePath), Encoding.UTF8))
				{
					var token = await reader.ReadToEndAsync();
					// An empty file is reported separately here because the token helper asserts a
					// non-empty token and would otherwise fail with a less helpful message.
					if (string.IsNullOrEmpty(token))
					{
						Logger.Error(
							"Could not use the selected file '{0}' as a license as it contains no license token.",
							filePath);
						this.displayService.ShowError(
							TextResources.LicenseConfigurationErrorCouldNotLoadTitle,
							TextResources.LicenseConfigurationErrorEmptyFileDescription);

						return;
					}

					Logger.Verbose(
						"Validating license token from file '{0}' as part of handling selection of new license file.",
						filePath);
					// The page is marked dirty only when the new token was accepted, so a rejected
					// file never prompts a save.
					if (this.TrySetLicensePropertiesFromLicenseToken(token))
					{
						Logger.Verbose(
							"Marking the license configuration as dirty as a new license token has been loaded from file '{0}'.",
							filePath);
						this.IsDirty = true;
					}
					else
					{
						Logger.Verbose(
							"Skipping marking the license configuration as dirty as a new license token has not been loaded from file '{0}'.",
							filePath);
					}
				}
			}
			catch (FileSystemException fileSystemException)
			{
				Logger.Error(
					"Failed to load license token from file '{0}' as the file could not be read from the file "
					+ "system. See the exception for details.",
					fileSystemException,
					filePath);
				this.displayService.ShowError(
					TextResources.LicenseConfigurationErrorCouldNotLoadTitle,
					string.Format(TextResources.LicenseConfigurationErrorReadErrorDescription, fileSystemException));
			}
			catch (InvalidOperationException invalidOperationException)
			{
				Logger.Error(
					"Failed to load license token from file '{0}' as the file could not be read from the file "
					+ "system. See the exception for details.",
					invalidOperationException,
					filePath);
				this.displayService.ShowError(
					TextResources.LicenseConfigurationErrorCouldNotLoadTitle,
					string.Format(TextResources.LicenseConfigurationErrorReadErrorDescription, invalidOperationException));
			}
			catch (Exception exception)
			{
				// As in the token helper, critical exceptions are rethrown rather than shown to
				// the user.
				if (ExceptionHelper.IsCriticalException(exception))
				{
					throw;
				}

				Logger.Error(
					"Failed to load license token from file '{0}'. See the exception for details.",
					exception,
					filePath);
				this.displayService.ShowError(
					TextResources.LicenseConfigurationErrorCouldNotLoadTitle,
					string.Format(TextResources.LicenseConfigurationErrorUnknownErrorDescription, exception));
			}
		}

		/// <summary>
		///     Attempts to set license properties derived from the ifnormation retrieved from a license token.
		/// </summary>
		/// <param name="token">The license token.</param>
		/// <returns>True if license properties were set, or false if they were not.</returns>
		private bool TrySetLicensePropertiesFromLicenseToken(string token)
		{
			// Callers must filter out null and empty tokens first; both Initialize and
			// OnFileSelected check before calling.
			AssertionHelper.NotNullOrEmpty(token, nameof(token));
			Logger.Verbose("Validating license token as part of extracting license properties.");

			try
			{
				var licenseCollection = this.licenseTokenHandler.ValidateLicenseToken(token);
				Logger.Verbose(
					string.Format(
						"Determining whether extracted license collection '{0}' is valid according to license validator '{1}'.",
						licenseCollection,
						this.configurationValidationManager));
				// A token can pass signature and format checks in the token handler yet still be
				// rejected here, so both checks must succeed before any property is changed.
				var licenseValidationErrors = this.configurationValidationManager.LicenseDataValidator.Validate(licenseCollection);
				if (licenseValidationErrors.Any())
				{
					Logger.Error(
						"Showing error to the user as extracting license properties failed due to the license token "
						+ "extracted as '{0}' had the following validation errors '{1}'.",
						licenseCollection,
						string.Join(",", licenseValidationErrors));

					var licenseValidationErrorMessage =
						this.licenseMessageFormatter.GetLicenseValidationErrorMessage(licenseValidationErrors);
					this.displayService.ShowError(TextResources.LicenseConfigurationErrorNotValidTitle, licenseValidationErrorMessage);
					// Returning false leaves every displayed property and the configured token as
					// they were before the file was picked.
					return false;
				}

				Logger.Verbose(
					"Setting the license properties to match the extracted license collection '{0}' from the license token.",
					licenseCollection);
				// ValidUntil is converted to local time for display only; the stored token is
				// unchanged, so the shown date may differ from the token's own offset, for example
				// 23:00 UTC on one day showing as the next day in a zone ahead of UTC.
				this.LicenseExpiryDate = licenseCollection.ValidUntil.ToLocalTime();
				// Only the first license holder metadata entry is used; any further entries are
				// ignored, and with none present the holder falls back to the unknown-holder text
				// rather than null.
				var licenseHolderMetadata = licenseCollection.Metadata.OfType<LicenseHolderMetadata>().FirstOrDefault();
				this.LicenseHolder = licenseHolderMetadata != null
					? licenseHolderMetadata.LicenseHolderName
					: TextResources.LicenseConfigurationUnknownLicenseHolderText;
				this.LicenseDetails = this.licenseMessageFormatter.GetLicenseDetails(
					licenseCollection,
					this.effectiveLicensedDeviceCapacityCalculator,
					this.effectiveLicensedUserCapacityCalculator);

				// The enabled users counter is shown only when the effective user capacity is
				// above zero; a capacity of zero, for example a license that grants devices but no
				// users, hides the counter.
				var enabledUsersCapacity = this.effectiveLicensedUserCapacityCalculator.GetEffectiveLicensedCapacity(licenseCollection);
				this.ShowEnabledUsersCounter =
					enabledUsersCapacity.MaximumCapacity > 0;

				// The token is stored only after both the token handler and the license data
				// validator accept it, so a rejected file never replaces the configured token;
				// HasLicense is set last so the page reports a license only once every displayed
				// property matches it.
				this.LicenseToken = token;
				this.HasLicense = true;
				return true;
			}
			catch (LicenseTokenValidationException licenseValidationException)
			{
				Logger.Error(
					"Showing error to the user as extracting the license properties from the token "
					+ "failed due to a validation failure. See the exception for details.",
					licenseValidationException);

				// Each known failure reason maps to its own description; any reason not listed,
				// including ones added later, falls through to the generic unknown description
				// instead of throwing.
				var description = licenseValidationException.FailureReason switch
				{
					LicenseTokenValidationFailureReason.InvalidSignature => TextResources.LicenseConfigurationErrorInvalidSignatureDescription,
					LicenseTokenValidationFailureReason.InvalidTokenProperties => TextResources.LicenseConfigurationErrorInvalidTokenPropertiesDescription,
					LicenseTokenValidationFailureReason.InvalidLicenseProperties => TextResources.LicenseConfigurationErrorInvalidLicensePropertiesDescription,
					LicenseTokenValidationFailureReason.NotYetValid => TextResources.LicenseConfigurationErrorNotYetValidDescription,
					LicenseTokenValidationFailureReason.Expired => TextResources.LicenseConfigurationErrorExpiredDescription,
					LicenseTokenValidationFailureReason.NoExpiration => TextResources.LicenseConfigurationErrorNoExpirationDescription,
					LicenseTokenValidationFailureReason.InvalidToken => TextResources.LicenseConfigurationErrorInvalidTokenDescription,
					_ => TextResources.LicenseConfigurationErrorUnknownDescription
				};
				this.displayService.ShowError(
					TextResources.LicenseConfigurationErrorNotValidTitle,
					string.Format(
						TextResources.LicenseConfigurationErrorNotValidDescriptionFormat,
						description,
						licenseValidationException));
			}
			catch (Exception exception)
			{
				// Critical exceptions are rethrown so that conditions the process should not
				// continue after are not turned into a dialog.
				if (ExceptionHelper.IsCriticalException(exception))
				{
					throw;
				}

				Logger.Error(
					"Showing error to the user as the license properties could not be extracted from the token. "
					+ "See the exception for details.",
					exception);
				this.displayService.ShowError(
					TextResources.LicenseConfigurationErrorNotValidTitle,
					string.Format(TextResources.LicenseConfigurationErrorNotValidDescriptionFormat, TextResources.LicenseConfigurationErrorUnknownDescription, exception));
			}

			// Reached only after an error dialog has been shown by one of the catch blocks.
			return false;
		}
	}
}
