/*
 * Edits the logging part of the general configuration: the logging level, picked from a fixed
 * list, and the log file path, typed in or chosen through a save-file dialog. Both properties read
 * and write CloneableGeneralConfiguration directly and report changes through
 * NotifyConfigurationChanged. BrowseCommand runs Browse, which seeds a reused SaveFileViewModel
 * with the current path and shows it through IMessageDisplayService. Browse then writes back any
 * non-empty, different result through the LogFileLocation setter.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    internal sealed class LoggingConfigurationViewModel : AbstractValidatingPageViewModel
    {
        private readonly CloneableGeneralConfiguration configuration;

        private readonly SaveFileViewModel saveFileViewModel;
        private readonly IMessageDisplayService displayService;

        public LoggingConfigurationViewModel(CloneableGeneralConfiguration configuration, IMessageDisplayService displayService, IValidationErrorCodeProvider errorCodeProvider,
            IValidationErrorCodeFormatter errorCodeFormatter, IConfigurationValidationManager configurationValidationManager, IConfigurationUpdateNotifier configurationUpdateNotifier) :
            base(TextResources.LoggingConfigurationTitle, TextResources.LoggingConfigurationDescription, errorCodeFormatter, errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(displayService, nameof(displayService));

            this.configuration = configuration;
            this.displayService = displayService;

            this.BrowseCommand = new ViewModelRelayCommand(this.Browse);

            // Offers exactly four levels, ordered from Error to Verbose; the unsorted list view
            // keeps this order.
            var loggingLevels = EnumerableUtilities.CreateEnumerable(LoggingLevel.Error, LoggingLevel.Warning, LoggingLevel.Info, LoggingLevel.Verbose);
            this.LoggingLevels = new ListCollectionView(loggingLevels.ToList());

            // One dialog model is created per page and reused on each browse, with its File
            // overwritten every time.
            this.saveFileViewModel = new SaveFileViewModel
            {
                Title = "Select the log file location",
                Filter = "Log file |*.log"
            };

            AddPropertyToErrorMappings();
        }

        public CollectionView LoggingLevels { get; }

        public LoggingLevel SelectedLoggingLevel
        {
            get => configuration.LoggingLevel;
            set
            {
                if (configuration.LoggingLevel == value)
                    return;

                configuration.LoggingLevel = value;
                NotifyConfigurationChanged(nameof(SelectedLoggingLevel));
            }
        }

        public string LogFileLocation
        {
            get => configuration.LogFileLocation;
            set
            {
                // When the stored location is null the check is skipped, so any write, even of
                // null, assigns and notifies. Otherwise an ordinal match returns early, so
                // changing "app.log" to "App.log" counts as a change.
                if (configuration.LogFileLocation != null && configuration.LogFileLocation.Equals(value, StringComparison.Ordinal))
                    return;

                configuration.LogFileLocation = value;
                NotifyConfigurationChanged(nameof(LogFileLocation));
            }
        }

        public ICommand BrowseCommand { get; }

        /// <summary>
        /// No property on this page is computed from other configuration, so there is nothing to
        /// re-raise.
        /// </summary>
        protected override void DoHandleConfigurationUpdate()
        {
        }

        private void Browse()
        {
            // Seeding File from the configuration lets the dialog start at the current path.
            saveFileViewModel.File = configuration.LogFileLocation;
            displayService.Show(saveFileViewModel);

            // A null or empty File after Show leaves the path unchanged, and an identical path
            // skips the write. Assigning through LogFileLocation rather than the configuration
            // makes the change notification fire.
            if (!String.IsNullOrEmpty(saveFileViewModel.File) && !String.Equals(saveFileViewModel.File, LogFileLocation, StringComparison.Ordinal))
                LogFileLocation = saveFileViewModel.File;
        }

        private void AddPropertyToErrorMappings()
        {
            AddErrorMapping(GeneralValidationErrorCode.LogFilePathNotSpecified, nameof(LogFileLocation));
        }
    }
}
