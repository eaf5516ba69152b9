using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
	/// <summary>
	/// Provides the functionality to aggregate validation errors from child validators
	/// </summary>
	internal sealed class ConfigurationValidator
		: IConfigurationValidator
	{
		/// <summary>
		/// The enabled modules list
		/// </summary>
		private readonly IEnumerable<ModuleIdentifier> enabledModules;

		/// <summary>
		/// The validator to be used to validate a web module configuration
		/// </summary>
		private readonly IDataValidator<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode> webModuleConfigurationValidator;

		/// <summary>
		/// The general configuration validator
		/// </summary>
		private readonly IDataValidator<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode> generalConfigurationValidator;

		private readonly IDataValidator<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode> mobileModuleConfigurationValidator;
		private readonly IDataValidator<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode> ucmaAdaptorConfigurationValidator;
		private readonly IDataValidator<IReadOnlyAddInsConfiguration, AddInsValidationErrorCode> addInsConfigurationValidator;
		private readonly IDataValidator<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode> foundationApiModuleConfigurationValidator;
		private readonly IDataValidator<IReadOnlyGeneralManagementConfiguration, GeneralManagementConfigurationValidationErrorCode> generalManagementConfigurationValidator;
		private readonly IDataValidator<IReadOnlyFoundationApiManagementConfiguration, FoundationApiManagementConfigurationValidationErrorCode> foundationApiManagementConfigurationValidator;
		private readonly IDataValidator<Host.Data.Configuration.Media.IReadOnlyCallRoutingConfiguration, CallRoutingValidationErrorCode> callRoutingConfigurationValidator;
		private readonly IDataValidator<Host.Data.Configuration.GroupAliases.IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode> groupAliasesConfigurationValidator;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationValidator"/> class
		/// </summary>
		/// <param name="webModuleConfigurationValidator">The validator to be used to validate a web module configuration</param>
		/// <param name="generalConfigurationValidator">The validator to be used to validate a general configuration</param>
		/// <param name="mobileModuleConfigurationValidator">The validator to be used to validate a mobile module configuration</param>
		/// <param name="ucmaAdaptorConfigurationValidator">The validator to be used to validate a UCMA adaptor configuration</param>
		/// <param name="addInsConfigurationValidator">The validator to be used to validate a add-in configuration</param>
		/// <param name="foundationApiModuleConfigurationValidator">The validator to be used to validate a Foundation API module configuration</param>
		/// <param name="generalManagementConfigurationValidator">The validator to be used to validate a general CA configuration</param>
		/// <param name="foundationApiManagementConfigurationValidator">The validator to be used to validate a Foundation API management configuration</param>
		/// <param name="callRoutingConfigurationValidator">The validator to be used to validate a call routing configuration</param>
		/// <param name="groupAliasesConfigurationValidator">The validator to be used to validate a group aliases configuration</param>
		/// <param name="enabledModules">The enabled modules list</param>
		public ConfigurationValidator(IDataValidator<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode> webModuleConfigurationValidator,
			IDataValidator<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode> generalConfigurationValidator,
			IDataValidator<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode> mobileModuleConfigurationValidator,
			IDataValidator<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode> ucmaAdaptorConfigurationValidator,
			IDataValidator<IReadOnlyAddInsConfiguration, AddInsValidationErrorCode> addInsConfigurationValidator,
			IDataValidator<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode> foundationApiModuleConfigurationValidator,
			IDataValidator<IReadOnlyGeneralManagementConfiguration, GeneralManagementConfigurationValidationErrorCode> generalManagementConfigurationValidator,
			IDataValidator<IReadOnlyFoundationApiManagementConfiguration, FoundationApiManagementConfigurationValidationErrorCode> foundationApiManagementConfigurationValidator,
			IDataValidator<Host.Data.Configuration.Media.IReadOnlyCallRoutingConfiguration, CallRoutingValidationErrorCode> callRoutingConfigurationValidator,
			IDataValidator<Host.Data.Configuration.GroupAliases.IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode> groupAliasesConfigurationValidator,
			IEnumerable<ModuleIdentifier> enabledModules)
		{
			// All ten validators and the module list are required. Checking here stops a missing
			// dependency from surfacing later as a null reference inside Validate.
			AssertionHelper.NotNull(webModuleConfigurationValidator, nameof(webModuleConfigurationValidator));
			AssertionHelper.NotNull(generalConfigurationValidator, nameof(generalConfigurationValidator));
			AssertionHelper.NotNull(mobileModuleConfigurationValidator, nameof(mobileModuleConfigurationValidator));
			AssertionHelper.NotNull(ucmaAdaptorConfigurationValidator, nameof(ucmaAdaptorConfigurationValidator));
			AssertionHelper.NotNull(addInsConfigurationValidator, nameof(addInsConfigurationValidator));
			AssertionHelper.NotNull(foundationApiModuleConfigurationValidator, nameof(foundationApiModuleConfigurationValidator));
			AssertionHelper.NotNull(generalManagementConfigurationValidator, nameof(generalManagementConfigurationValidator));
			AssertionHelper.NotNull(foundationApiManagementConfigurationValidator, nameof(foundationApiManagementConfigurationValidator));
			AssertionHelper.NotNull(callRoutingConfigurationValidator, nameof(callRoutingConfigurationValidator));
			AssertionHelper.NotNull(groupAliasesConfigurationValidator, nameof(groupAliasesConfigurationValidator));
			AssertionHelper.NotNull(enabledModules, nameof(enabledModules));

			this.webModuleConfigurationValidator = webModuleConfigurationValidator;
			this.generalConfigurationValidator = generalConfigurationValidator;
			this.mobileModuleConfigurationValidator = mobileModuleConfigurationValidator;
			this.ucmaAdaptorConfigurationValidator = ucmaAdaptorConfigurationValidator;
			this.addInsConfigurationValidator = addInsConfigurationValidator;
			this.foundationApiModuleConfigurationValidator = foundationApiModuleConfigurationValidator;
			// The sequence is stored by reference, not copied, so this validator sees whatever the
			// caller's sequence yields at validation time.
			this.enabledModules = enabledModules;
			this.callRoutingConfigurationValidator = callRoutingConfigurationValidator;
			this.generalManagementConfigurationValidator = generalManagementConfigurationValidator;
			this.foundationApiManagementConfigurationValidator = foundationApiManagementConfigurationValidator;
			this.groupAliasesConfigurationValidator = groupAliasesConfigurationValidator;
		}

		/// <summary>
		/// Validates the specified configuration
		/// </summary>
		/// <param name="configuration">The configuration to be validated</param>
		/// <returns>A collection of validation errors which were found during the validation process</returns>
		public IEnumerable<IValidationError> Validate(IReadOnlyConfiguration configuration)
		{
			// Each section is passed to its validator as is. Whether a null section is accepted
			// depends on that validator.
			AssertionHelper.NotNull(configuration, nameof(configuration));

			// Each child Validate runs now, while this chain is built, but Concat is lazy. The
			// errors from each child are pulled only when the caller enumerates the result, and
			// pulled again on every enumeration.
			IEnumerable<IValidationError> validationErrors = Enumerable.Empty<IValidationError>().Concat(generalConfigurationValidator.Validate(configuration.General))
				.Concat(generalManagementConfigurationValidator.Validate(configuration.General))
				.Concat(ucmaAdaptorConfigurationValidator.Validate(configuration.UcmaAdaptor))
				.Concat(addInsConfigurationValidator.Validate(configuration.AddIns))
				.Concat(callRoutingConfigurationValidator.Validate(configuration.CallRouting))
				.Concat(groupAliasesConfigurationValidator.Validate(configuration.GroupAliases));

			// Module sections are validated only when their module is enabled. With an empty
			// enabledModules, only the six shared sections are checked.
			if (enabledModules.Any(identifier => identifier == ModuleIdentifier.PrivateApi))
			{
				validationErrors = validationErrors.Concat(webModuleConfigurationValidator.Validate(configuration.WebClientFeature));
			}
			if (enabledModules.Any(identifier => identifier == ModuleIdentifier.MobileChat))
			{
				validationErrors = validationErrors.Concat(mobileModuleConfigurationValidator.Validate(configuration.MobileChatFeature));
			}
			if (enabledModules.Any(identifier => identifier == ModuleIdentifier.FoundationApi))
			{
				// The Foundation API section also goes through two validators, module and
				// management, and both results are appended.
				validationErrors = validationErrors.Concat(foundationApiModuleConfigurationValidator.Validate(configuration.FoundationApiFeature));
				validationErrors = validationErrors.Concat(foundationApiManagementConfigurationValidator.Validate(configuration.FoundationApiFeature));
			}

			// The returned sequence is ordered: shared sections first, then web, mobile and
			// Foundation API errors. For example, with WebClient and FoundationApi enabled, there
			// are nine child results in that order.
			return validationErrors;
		}
	}
}
