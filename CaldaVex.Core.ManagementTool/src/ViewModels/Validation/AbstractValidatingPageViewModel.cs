/*
 * Gives configuration pages INotifyDataErrorInfo support driven by a shared validation manager. A
 * subclass registers error codes against property names with AddErrorMapping. Once in Initialize,
 * and whenever the manager raises ValidationErrorsChanged, the current validation errors are
 * turned into error codes, looked up in that mapping and grouped into per-property message lists,
 * and ErrorsChanged is raised for each affected property. Configuration edits go out through
 * NotifyConfigurationChanged, ConfigurationUpdated events come back through
 * DoHandleConfigurationUpdate, and Dispose removes both subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
    internal abstract class AbstractValidatingPageViewModel : PageViewModelBase, INotifyDataErrorInfo, IDisposable
    {
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Rebuilt from scratch on each sync. It holds only properties with at least one mapped
        /// error, so whether it is empty decides HasErrors.
        /// </summary>
        private readonly Dictionary<string, IEnumerable<string>> validationErrorMessagesByPropertyName;
        /// <summary>
        /// Filled by AddErrorMapping with one entry per error code, and read only during sync.
        /// </summary>
        private readonly Dictionary<Enum, ValidationErrorProperties> validationErrorPropertiesByErrorCode;
        private readonly IValidationErrorCodeFormatter errorCodeFormatter;
        private readonly IValidationErrorCodeProvider errorCodeProvider;

        protected AbstractValidatingPageViewModel(string title,
                                                  string description,
                                                  IValidationErrorCodeFormatter errorCodeFormatter,
                                                  IValidationErrorCodeProvider errorCodeProvider,
                                                  IConfigurationValidationManager configurationValidationManager,
                                                  IConfigurationUpdateNotifier configurationUpdateNotifier)
            : base(title, description)
        {
            AssertionHelper.NotNull(errorCodeFormatter, nameof(errorCodeFormatter));
            AssertionHelper.NotNull(errorCodeProvider, nameof(errorCodeProvider));
            AssertionHelper.NotNull(configurationValidationManager, nameof(configurationValidationManager));
            AssertionHelper.NotNull(configurationUpdateNotifier, nameof(configurationUpdateNotifier));

            this.errorCodeFormatter = errorCodeFormatter;
            this.errorCodeProvider = errorCodeProvider;
            ConfigurationUpdateNotifier = configurationUpdateNotifier;
            ConfigurationValidationManager = configurationValidationManager;

            validationErrorMessagesByPropertyName = new Dictionary<string, IEnumerable<string>>();
            validationErrorPropertiesByErrorCode = new Dictionary<Enum, ValidationErrorProperties>();

            // These subscriptions keep the page reachable from both notifiers until Dispose
            // removes them.
            ConfigurationUpdateNotifier.ConfigurationUpdated += OnConfigurationUpdated;
            ConfigurationValidationManager.ValidationErrorsChanged += OnValidationErrorsUpdated;
        }

        #region Properties

        /// <summary>
        /// Error codes without a mapping never reach the dictionary, so they do not count here.
        /// </summary>
        public bool HasErrors => validationErrorMessagesByPropertyName.Any();

        protected IConfigurationValidationManager ConfigurationValidationManager { get; }

        protected IConfigurationUpdateNotifier ConfigurationUpdateNotifier { get; }
        #endregion

        #region Public Methods

        public IEnumerable GetErrors(string propertyName)
        {
            // A property with no mapped errors, including an unknown name, gets an empty sequence
            // rather than null.
            return validationErrorMessagesByPropertyName.ContainsKey(propertyName)
                ? validationErrorMessagesByPropertyName[propertyName]
                : Enumerable.Empty<string>();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Internal Methods

        public override void Initialize()
        {
            base.Initialize();
            SynchronizePropertyValidationErrors();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path removes the event subscriptions.
            if (!disposing)
                return;

            ConfigurationValidationManager.ValidationErrorsChanged -= OnValidationErrorsUpdated;
            ConfigurationUpdateNotifier.ConfigurationUpdated -= OnConfigurationUpdated;
        }

        protected void AddErrorMapping(Enum errorCode, string propertyName)
        {
            AssertionHelper.NotNull(errorCode, nameof(errorCode));
            AssertionHelper.NotNull(propertyName, nameof(propertyName));

            // The message is formatted once, at registration, and reused every time the code
            // appears. Dictionary.Add throws ArgumentException if the same code is mapped twice.
            var errorMessage = errorCodeFormatter.Format(errorCode);
            var validationErrorProperties = new ValidationErrorProperties(propertyName, new List<string> { errorMessage });
            validationErrorPropertiesByErrorCode.Add(errorCode, validationErrorProperties);
        }
        #endregion

        #region Abstract Methods

        protected abstract void DoHandleConfigurationUpdate();
        #endregion

        #region Overridden Methods

        protected override void NotifyConfigurationChanged()
        {
            // The steps run in this order: the base notification, then the validation manager,
            // then the update notifier, which are the two objects whose ValidationErrorsChanged
            // and ConfigurationUpdated events this page listens to.
            base.NotifyConfigurationChanged();
            ConfigurationValidationManager.NotifyConfigurationUpdated();
            ConfigurationUpdateNotifier.NotifyConfigurationUpdated();
        }
        #endregion

        #region Event Handling Methods

        private void OnConfigurationUpdated(object sender, EventArgs eventArgs)
        {
            DoHandleConfigurationUpdate();
        }

        private void OnValidationErrorsUpdated(object sender, EventArgs eventArgs)
        {
            SynchronizePropertyValidationErrors();
        }
        #endregion

        #region Private Methods

        private void SynchronizePropertyValidationErrors()
        {
            var validationErrors = ConfigurationValidationManager.ValidationErrors;
            // The old keys are copied before Clear, so properties whose errors just went away
            // still get an ErrorsChanged event.
            var propertiesWithErrors = validationErrorMessagesByPropertyName.Keys.ToList();

            validationErrorMessagesByPropertyName.Clear();
            // Validation errors that the provider cannot turn into a code are skipped.
            var errorCodes = validationErrors
                .Where(errorCodeProvider.CanGetErrorCode)
                .Select(errorCodeProvider.GetErrorCode)
                .ToList();

            foreach (var errorCode in errorCodes)
            {
                if (!validationErrorPropertiesByErrorCode.TryGetValue(errorCode, out var properties))
                    continue;

                var propertyName = properties.PropertyName;
                var errorMessages = properties.ErrorMessages;
                // Two active codes on the same property are merged. For example, InvalidSocketPort
                // together with SocketAndWebServicesOnTheSamePort gives SocketServerPort two
                // messages.
                if (validationErrorMessagesByPropertyName.TryGetValue(propertyName, out var existingErrorMessages))
                {
                    validationErrorMessagesByPropertyName[propertyName] = existingErrorMessages.Concat(errorMessages);
                }
                else
                {
                    validationErrorMessagesByPropertyName.Add(propertyName, errorMessages);
                }
            }

            // Example: errors on Hostname before and on SocketServerPort after give one
            // ErrorsChanged for Hostname and one for SocketServerPort.
            var allPropertiesWithErrors = propertiesWithErrors.Concat(validationErrorMessagesByPropertyName.Keys).Distinct();
            RaisePropertyChanged(nameof(HasErrors));

            foreach (var propertyName in allPropertiesWithErrors)
            {
                EventUtilities.SafeRaise(this, ref ErrorsChanged, new DataErrorsChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
