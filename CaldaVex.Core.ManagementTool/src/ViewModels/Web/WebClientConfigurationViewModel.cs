/*
 * Edits the web client part of a web module configuration in place for a management page: port,
 * base path, the HTTPS switch, the HTTPS certificate and two timeouts. Each property setter writes
 * straight to the shared configuration object and calls NotifyConfigurationChanged only when the
 * new value differs from the stored one. Initialize loads the certificate list asynchronously and
 * then selects the entry whose thumbprint matches the stored one. Validation error codes are
 * mapped to property names in the constructor so the base class can attach each error to the field
 * that caused it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Web
{
    internal sealed class WebClientConfigurationViewModel : AbstractValidatingPageViewModel
    {
        /// <summary>
        /// Every setter edits this object directly and no copy is kept, so any other holder of the
        /// same instance sees the changes at once.
        /// </summary>
        private readonly CloneableWebModuleConfiguration configuration;
        private readonly ICertificateViewModelCollection certificates;
        private readonly IWebConfigurationPolicy webConfigurationPolicy;
        private readonly IMessageDisplayService displayService;

        /// <summary>
        /// Kept apart from the configuration, which stores only the certificate's thumbprint
        /// string.
        /// </summary>
        private CertificateViewModel selectedCertificate;

        public WebClientConfigurationViewModel(
            CloneableWebModuleConfiguration configuration,
            IMessageDisplayService displayService,
            ICertificateViewModelCollection certificateViewModelCollection,
            IValidationErrorCodeProvider errorCodeProvider,
            IValidationErrorCodeFormatter errorCodeFormatter,
            IConfigurationValidationManager configurationValidationManager,
            IConfigurationUpdateNotifier configurationUpdateNotifier,
            IWebConfigurationPolicy webConfigurationPolicy) :
            base(TextResources.WebFeatureConfigurationTitle, TextResources.WebFeatureConfigurationDescription,
                errorCodeFormatter,
                errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(displayService, "displayService");
            AssertionHelper.NotNull(certificateViewModelCollection, "certificateViewModelCollection");
            AssertionHelper.NotNull(webConfigurationPolicy, "webConfigurationPolicy");

            this.configuration = configuration;
            this.displayService = displayService;
            this.certificates = certificateViewModelCollection;
            this.webConfigurationPolicy = webConfigurationPolicy;

            // Runs last in the constructor, after all fields have been assigned.
            AddPropertyToErrorMappings();
        }

        public static int MaximumIdleTimeout {
            get { return 35791394; }
        }

        public static int MinimumIdleTimeout {
            get { return 1; }
        }

        public bool IsCertificateConfigurationFieldEnabled {
            // Computed from the policy on each read, so there is no backing field;
            // DoHandleConfigurationUpdate raises its change notification instead.
            get { return webConfigurationPolicy.IsCertificateRequired(configuration); }
        }

        public int LongPollingTimeoutInSeconds
        {
            // The cast drops fractional seconds, so a stored timeout of 90.5 seconds reads back as
            // 90.
            get { return (int)configuration.LongPollingSessionTimeout.TotalSeconds; }

            set
            {
                var timeout = TimeSpan.FromSeconds(value);

                // Compares TimeSpans, so setting the value already shown can still write: with
                // 90.5 seconds stored, setting 90 differs and stores exactly 90 seconds.
                if (configuration.LongPollingSessionTimeout == timeout)
                {
                    return;
                }

                configuration.LongPollingSessionTimeout = timeout;
                NotifyConfigurationChanged();
            }
        }

        public string BasePath
        {
            get { return configuration.WebServiceBasePath; }

            set {
                // The comparison is ordinal, so changing only letter case, such as "/api" to
                // "/API", counts as a change and is written and notified.
                if (string.Equals(configuration.WebServiceBasePath, value,
                    StringComparison.Ordinal))
                {
                    return;
                }

                configuration.WebServiceBasePath = value;
                NotifyConfigurationChanged();
            }
        }

        public bool DisableHttps
        {
            get { return configuration.DisableHttps; }

            set
            {
                if (configuration.DisableHttps == value)
                {
                    return;
                }

                configuration.DisableHttps = value;
                NotifyConfigurationChanged();
            }
        }

        public int Port
        {
            get { return configuration.Port; }

            set
            {
                if (configuration.Port == value)
                {
                    return;
                }

                configuration.Port = value;
                NotifyConfigurationChanged();
            }
        }

        public ObservableCollection<CertificateViewModel> Certificates
        {
            get { return certificates.Collection; }
        }

        public CertificateViewModel SelectedCertificate
        {
            get { return selectedCertificate;  }

            set
            {
                selectedCertificate = value;

                // Three cases. Clearing the selection wipes a non-empty thumbprint. Choosing a
                // certificate whose thumbprint differs, ignoring case, stores it. In every other
                // case the configuration is left alone and only PropertyChanged is raised, for
                // example when the same certificate is reselected or the selection is cleared with
                // no thumbprint stored.
                if (value == null && !string.IsNullOrEmpty(configuration.HttpsCertificateThumbprint))
                {
                    configuration.HttpsCertificateThumbprint = null;
                    NotifyConfigurationChanged();
                }
                else if (value != null &&
                    !value.Certificate.Thumbprint.Equals(configuration.HttpsCertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    configuration.HttpsCertificateThumbprint = value.Certificate.Thumbprint;
                    NotifyConfigurationChanged();
                }
                else
                {
                    RaisePropertyChanged();
                }
            }
        }

        public int SessionTimeoutInSeconds
        {
            get { return (int)configuration.SessionTimeout.TotalSeconds; }

            set
            {
                var timeout = TimeSpan.FromSeconds(value);

                if (configuration.SessionTimeout == timeout)
                {
                    return;
                }

                configuration.SessionTimeout = timeout;
                NotifyConfigurationChanged();
            }
        }

        /// <summary>
        /// async void: an exception from UpdateAsync here is logged and shown, as in
        /// Initialize.
        /// </summary>
        public async void ReloadCertificates()
        {
            try
            {
                await certificates.UpdateAsync();
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown. Other failures are logged and reported through
                // the display service, so a failed reload does not escape the async void method.
                if (exception.IsCriticalException())
                {
                    throw;
                }

                Logger.Error("Failed to update available certificates. See the exception for details.", exception);

                this.displayService.ShowError("Error updating available certificates",
                    string.Format("An error occurred when trying to update available certificates: '{0}'.", exception));
            }
        }

        public override async void Initialize()
        {
            // Base initialization runs synchronously, before the first await.
            base.Initialize();

            try
            {
                await this.certificates.UpdateAsync();

                // If no loaded certificate matches, FirstOrDefault returns null, and the setter
                // then clears the stored thumbprint and notifies a change. For example, a stored
                // thumbprint "AB12" that is not among the loaded certificates ends up null in the
                // configuration.
                if (configuration.HttpsCertificateThumbprint != null)
                {
                    SelectedCertificate = Certificates.FirstOrDefault(c =>
                        c.Certificate.Thumbprint.Equals(configuration.HttpsCertificateThumbprint, StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception exception)
            {
                // This is the same handling as ReloadCertificates, covering both the load and the
                // selection step above.
                if (exception.IsCriticalException()) 
                {
                    throw;
                }

                Logger.Error("Failed to update available certificates. See the exception for details.", exception);

                this.displayService.ShowError("Error updating available certificates",
                    string.Format("An error occurred when trying to update available certificates: '{0}'.", exception));
            }
        }

        protected override void DoHandleConfigurationUpdate()
        {
            // Raised after a configuration update because the policy may now give a different
            // answer for the changed configuration.
            RaisePropertyChanged("IsCertificateConfigurationFieldEnabled");
        }

        private void AddPropertyToErrorMappings()
        {
            // The property names are plain strings and must match the property names exactly, or
            // errors will not attach to the field.
            AddErrorMapping(WebModuleValidationErrorCode.InvalidBasePath, "BasePath");
            AddErrorMapping(WebModuleValidationErrorCode.InvalidLongPollingTimeout, "LongPollingTimeoutInSeconds");
            AddErrorMapping(WebModuleValidationErrorCode.InvalidWebClientPort, "Port");
            // A missing thumbprint is reported on SelectedCertificate, the field the user edits,
            // because no property exposes the thumbprint itself.
            AddErrorMapping(WebModuleValidationErrorCode.HttpsCertificateThumbprintNotSupplied, "SelectedCertificate");
            AddErrorMapping(WebModuleValidationErrorCode.InvalidSessionTimeout, "SessionTimeoutInSeconds");
        }
    }
}
