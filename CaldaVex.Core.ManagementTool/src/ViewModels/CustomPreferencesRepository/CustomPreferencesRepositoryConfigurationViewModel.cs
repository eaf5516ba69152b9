using System.Windows.Input;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    ///     Defines a view model that provides state and operations for configuration of the custom preferences repository feature.
    /// </summary>
    internal sealed class CustomPreferencesRepositoryConfigurationViewModel
        : AbstractValidatingPageViewModel
    {
        private readonly GeneralConfiguration generalConfiguration;
        private readonly UcmaAdaptorConfiguration ucmaAdaptorConfiguration;
        private readonly SelectFolderViewModel selectFolderViewModel;
        private readonly IMessageDisplayService messageDisplayService;
        private readonly IUcmaConfigurationPolicy ucmaConfigurationPolicy;
        private readonly IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;
        private readonly IGeneralConfigurationPolicy generalConfigurationPolicy;


        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="errorCodeFormatter">
        ///     The format to use for error codes in the user interface.
        /// </param>
        /// <param name="errorCodeProvider">
        ///     The provider of available validation error codes.
        /// </param>
        /// <param name="generalConfiguration">
        ///     The general configuration.
        /// </param>
        /// <param name="ucmaAdaptorConfiguration">
        ///     The ucma adaptor configuration.
        /// </param>
        /// <param name="ucmaConfigurationPolicy">
        ///     The ucma configuration policy.
        /// </param>
        /// <param name="configurationValidationManager">
        ///     The configuration validation manager.
        /// </param>
        /// <param name="configurationUpdateNotifier">
        ///     The notifier to receive configuration update notifications from.
        /// </param>
        /// <param name="customPreferencesRepositoryWorkflowViewModel">
        ///     The custom preferences repository workflow view model.
        /// </param>
        /// <param name="messageDisplayService">
        ///     The message display service.
        /// </param>
        /// <param name="moduleConfigurationDependencyPolicy">
        ///     The module configuration dependency policy.
        /// </param>
        /// <param name="generalConfigurationPolicy">
        ///     The general configuration policy.
        /// </param>
        public CustomPreferencesRepositoryConfigurationViewModel(
            IValidationErrorCodeFormatter errorCodeFormatter,
            IValidationErrorCodeProvider errorCodeProvider,
            IConfigurationValidationManager configurationValidationManager,
            IConfigurationUpdateNotifier configurationUpdateNotifier,
            GeneralConfiguration generalConfiguration,
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            CustomPreferencesRepositoryWorkflowViewModel customPreferencesRepositoryWorkflowViewModel,
            IMessageDisplayService messageDisplayService,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
            IGeneralConfigurationPolicy generalConfigurationPolicy,
            IUcmaConfigurationPolicy ucmaConfigurationPolicy)
            : base(
                TextResources.CustomPreferencesRepositoryFeatureConfigurationTitle,
                TextResources.CustomPreferencesRepositoryFeatureConfigurationDescription,
                errorCodeFormatter,
                errorCodeProvider,
                configurationValidationManager,
                configurationUpdateNotifier)
        {
            // The UCMA adaptor configuration, the workflow view model and the message service are
            // not null-checked, unlike the other dependencies.
            AssertionHelper.NotNull(ucmaConfigurationPolicy, nameof(ucmaConfigurationPolicy));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));
            AssertionHelper.NotNull(
                moduleConfigurationDependencyPolicy,
                nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(generalConfigurationPolicy, nameof(generalConfigurationPolicy));

            this.CustomPreferencesRepositoryWorkflowViewModel = customPreferencesRepositoryWorkflowViewModel;
            this.moduleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;
            this.generalConfigurationPolicy = generalConfigurationPolicy;
            this.ucmaConfigurationPolicy = ucmaConfigurationPolicy;
            this.generalConfiguration = generalConfiguration;
            this.ucmaAdaptorConfiguration = ucmaAdaptorConfiguration;
            // One folder dialog view model is created here and reused on each browse, so its
            // Folder is reset before every use.
            this.selectFolderViewModel = new SelectFolderViewModel
            {
                Title = TextResources.CustomPreferencesRepositorySelectRepositoryDirectoryTitle
            };
            this.messageDisplayService = messageDisplayService;
            this.BrowseCustomPreferencesCommand = new ViewModelRelayCommand(BrowseForCustomPreferencesRepository);
            // Errors are mapped after the properties are set up, so validation errors for an
            // undefined directory path show against the CustomPreferencesRepository field.
            AddPropertyToErrorMappings();
        }

        /// <summary>
        ///     Gets the command to browse for an custom preferences repository directory.
        /// </summary>
        public ICommand BrowseCustomPreferencesCommand { get; }

        /// <summary>
        ///     Gets or sets the path to the custom preferences repository directory.
        /// </summary>
        public string CustomPreferencesRepository
        {
            // The path lives in the UCMA adaptor configuration, not in this view model, so edits
            // change the shared configuration directly.
            get => this.ucmaAdaptorConfiguration.CustomPreferencesRepositoryDirectory;
            set
            {
                // An ordinal comparison, so changing only the letter case still counts as a change
                // and triggers notification and validation.
                if (string.Equals(value, this.ucmaAdaptorConfiguration.CustomPreferencesRepositoryDirectory))
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.CustomPreferencesRepositoryDirectory = value;
                this.NotifyConfigurationChanged(nameof(this.CustomPreferencesRepository));
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the custom preferences repository field is enabled, which depends on
        ///     whether the UCMA configuration policy requires a custom preferences repository.
        /// </summary>
        public bool IsCustomPreferencesRepositoryFieldEnabled => this.ucmaConfigurationPolicy
            .IsCustomPreferencesRepositoryRequired(
                this.moduleConfigurationDependencyPolicy,
                this.generalConfigurationPolicy,
                this.generalConfiguration);

        /// <summary>
        ///     Gets the custom preferences repository view model.
        /// </summary>
        public CustomPreferencesRepositoryWorkflowViewModel CustomPreferencesRepositoryWorkflowViewModel { get; }

        /// <inheritdoc />
        protected override void DoHandleConfigurationUpdate()
        {
            // Another page's change can affect whether the field is required, so the binding is
            // told to read the enabled flag again.
            this.RaisePropertyChanged(nameof(this.IsCustomPreferencesRepositoryFieldEnabled));
        }

        private void BrowseForCustomPreferencesRepository()
        {
            // Cleared first so that a cancelled dialog leaves Folder empty rather than holding the
            // previous pick.
            this.selectFolderViewModel.Folder = string.Empty;
            this.messageDisplayService.Show(this.selectFolderViewModel);

            // An empty result means the dialog was cancelled, and the current path is then kept.
            if (!string.IsNullOrEmpty(this.selectFolderViewModel.Folder))
            {
                this.CustomPreferencesRepository = this.selectFolderViewModel.Folder;
            }
        }

        private void AddPropertyToErrorMappings()
        {
            this.AddErrorMapping(UcmaValidationErrorCode.CustomPreferencesDirectoryInvalid,
                nameof(this.CustomPreferencesRepository));
        }
    }
}
