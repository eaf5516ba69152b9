/*
 * Binds a mobile module configuration to a settings page. Each editable property reads and writes
 * the shared CloneableMobileModuleConfiguration, returns early when the value has not changed, and
 * otherwise reports the change through NotifyConfigurationChanged. Setters that touch the
 * hostname, the identification or session service ports, their security flags or the override flag
 * also rebuild the two suggested proxy rule texts. Initialize loads the SSL and token certificate
 * collections and then matches the stored thumbprints to entries, while the certificate setters
 * write thumbprints back. The field-enabled flags ask the mobile configuration policy on every
 * read and are re-raised from DoHandleConfigurationUpdate, and the constructor registers which
 * validation error code belongs to which property.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.Host.Data.Configuration.Mobile;

namespace CaldaVex.Core.ManagementTool.ViewModels.Mobile
{
    internal sealed class MobileChatFeatureConfigurationViewModel : AbstractValidatingPageViewModel
    {
        private readonly IMessageDisplayService displayService;
        /// <summary>
        /// Edited in place: every setter writes here and every getter reads from here, so the page
        /// keeps no copy of the values apart from the certificate selections and the rule texts.
        /// </summary>
        private readonly CloneableMobileModuleConfiguration configuration;
        private readonly ICertificateViewModelCollection sslCertificates;
        private readonly ICertificateViewModelCollection tokenCertificates;
        private readonly IMobileConfigurationPolicy mobileConfigurationPolicy;
        /// <summary>
        /// Selected entries are cached here for binding, while the configuration keeps only
        /// thumbprint strings; Initialize reconnects the two by thumbprint.
        /// </summary>
        private CertificateViewModel socketServerCertificate;
        private CertificateViewModel identificationServiceCertificate;
        private CertificateViewModel sessionServiceCertificate;
        private CertificateViewModel selectedAuthenticationTokenCertificate;
        /// <summary>
        /// Rebuilt by the UpdateSuggested methods and exposed through properties that raise
        /// PropertyChanged on every assignment.
        /// </summary>
        private string suggestedSessionServiceProxyRule;
        private string suggestedFileServerProxyRule;

        public MobileChatFeatureConfigurationViewModel(CloneableMobileModuleConfiguration configuration,
            IMessageDisplayService displayService,
            ICertificateViewModelCollection tokenCertificateViewModelCollection,
            ICertificateViewModelCollection sslCertificateViewModelCollection,
            IValidationErrorCodeProvider errorCodeProvider,
            IValidationErrorCodeFormatter errorCodeFormatter,
            IConfigurationValidationManager configurationValidationManager,
            IConfigurationUpdateNotifier configurationUpdateNotifier,
            IMobileConfigurationPolicy mobileConfigurationPolicy)
            : base(TextResources.MobileFeatureConfigurationTitle,
                   TextResources.MobileFeatureConfigurationDescription,
                   errorCodeFormatter,
                   errorCodeProvider,
                   configurationValidationManager,
                   configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(displayService, nameof(displayService));
            AssertionHelper.NotNull(tokenCertificateViewModelCollection, nameof(tokenCertificateViewModelCollection));
            AssertionHelper.NotNull(sslCertificateViewModelCollection, nameof(sslCertificateViewModelCollection));
            AssertionHelper.NotNull(mobileConfigurationPolicy, nameof(mobileConfigurationPolicy));

            // Fields are assigned before the UpdateSuggested calls because those read the
            // configuration through properties such as SessionServiceOverrideConfiguration, which
            // would throw NullReferenceException on an unset field. The error mappings are added
            // last, and each code is added once.
            this.configuration = configuration;
            this.displayService = displayService;
            tokenCertificates = tokenCertificateViewModelCollection;
            sslCertificates = sslCertificateViewModelCollection;
            this.mobileConfigurationPolicy = mobileConfigurationPolicy;

            UpdateSuggestedSessionServiceProxyRule();
            UpdateSuggestedFileServerProxyRule();
            AddPropertyToErrorMappings();
        }

        /// <summary>
        /// Each FieldEnabled value is computed from the policy on every read and has no cached
        /// copy, so bound controls see a new answer only when DoHandleConfigurationUpdate raises
        /// PropertyChanged for it.
        /// </summary>
        public bool SocketServerSecurityFieldEnabled =>
            mobileConfigurationPolicy.IsSocketServerCertificateRequired(configuration);

        public bool IdentificationServiceSecurityFieldEnabled =>
            mobileConfigurationPolicy.IsIdentificationServiceCertificateRequired(configuration);

        public bool SessionServiceSecurityFieldEnabled =>
            mobileConfigurationPolicy.IsSessionServiceSecurityRequired(configuration);

        public bool SessionServiceOverrideConfigurationFieldsEnabled =>
            mobileConfigurationPolicy.IsSessionServiceConfigurationRequired(configuration);

        public bool SessionExpirationFieldEnabled =>
            mobileConfigurationPolicy.IsSessionExpirationTimeoutIntervalRequired(configuration);

        #region Properties

        public string Hostname
        {
            get => configuration.Hostname;
            set
            {
                // string.Equals on two strings compares ordinally and treats two nulls as equal,
                // so clearing a hostname that is already null raises nothing and rebuilds no rule.
                if (string.Equals(configuration.Hostname, value))
                    return;

                configuration.Hostname = value;
                NotifyConfigurationChanged(nameof(Hostname));
                // The hostname is part of the hosted service address in both suggested rules, so
                // both are rebuilt.
                UpdateSuggestedSessionServiceProxyRule();
                UpdateSuggestedFileServerProxyRule();
            }
        }

        public int SocketServerPort
        {
            get => configuration.SocketServerPort;
            set
            {
                if (configuration.SocketServerPort == value)
                    return;

                configuration.SocketServerPort = value;
                // The socket server port is not part of either suggested rule, so no rule is
                // rebuilt here.
                NotifyConfigurationChanged(nameof(SocketServerPort));
            }
        }

        public string ExternalFileDownloadServiceProxyBaseUrl
        {
            get => configuration.ExternalFileDownloadServiceProxyBaseUrl;
            set
            {
                if (string.Equals(configuration.ExternalFileDownloadServiceProxyBaseUrl, value))
                    return;

                configuration.ExternalFileDownloadServiceProxyBaseUrl = value;
                NotifyConfigurationChanged(nameof(ExternalFileDownloadServiceProxyBaseUrl));
                // Only the file server rule embeds this base URL, so the session service rule is
                // left as it is.
                UpdateSuggestedFileServerProxyRule();
            }
        }

        public string SessionServiceProxyBaseUrl
        {
            get => configuration.SessionServiceProxyBaseUrl;
            set
            {
                if (string.Equals(configuration.SessionServiceProxyBaseUrl, value))
                    return;

                configuration.SessionServiceProxyBaseUrl = value;
                NotifyConfigurationChanged(nameof(SessionServiceProxyBaseUrl));
                // Only the session service rule embeds this base URL, so the file server rule is
                // left as it is.
                UpdateSuggestedSessionServiceProxyRule();
            }
        }

        public int IdentificationServicePort
        {
            get => configuration.IdentificationServicePort;
            set
            {
                if (configuration.IdentificationServicePort == value)
                    return;

                configuration.IdentificationServicePort = value;
                NotifyConfigurationChanged(nameof(IdentificationServicePort));
                // Both rules use this port when SessionServiceOverrideConfiguration is false, so
                // both are rebuilt. With the override on, the text comes out the same but is still
                // reassigned.
                UpdateSuggestedSessionServiceProxyRule();
                UpdateSuggestedFileServerProxyRule();
            }
        }

        public int SessionServicePort
        {
            get => configuration.SessionServicePort;
            set
            {
                if (configuration.SessionServicePort == value)
                    return;

                configuration.SessionServicePort = value;
                NotifyConfigurationChanged(nameof(SessionServicePort));
                // Both rules switch to this port when SessionServiceOverrideConfiguration is true.
                UpdateSuggestedSessionServiceProxyRule();
                UpdateSuggestedFileServerProxyRule();
            }
        }

        public bool SocketServerSecurityDisabled
        {
            get => configuration.SocketServerSecurityDisabled;
            set
            {
                if (configuration.SocketServerSecurityDisabled == value)
                    return;

                configuration.SocketServerSecurityDisabled = value;
                // Socket security does not feed the hosted service address, so the rules are left
                // alone.
                NotifyConfigurationChanged(nameof(SocketServerSecurityDisabled));
            }
        }

        public bool IdentificationServiceSecurityDisabled
        {
            get => configuration.IdentificationServiceSecurityDisabled;
            set
            {
                if (configuration.IdentificationServiceSecurityDisabled == value)
                    return;

                configuration.IdentificationServiceSecurityDisabled = value;
                NotifyConfigurationChanged(nameof(IdentificationServiceSecurityDisabled));
                // This flag chooses http or https in the rule address when the override is off.
                UpdateSuggestedSessionServiceProxyRule();
                UpdateSuggestedFileServerProxyRule();
            }
        }

        public bool SessionServiceSecurityDisabled
        {
            get => configuration.SessionServiceSecurityDisabled;
            set
            {
                if (configuration.SessionServiceSecurityDisabled == value)
                    return;

                configuration.SessionServiceSecurityDisabled = value;
                NotifyConfigurationChanged(nameof(SessionServiceSecurityDisabled));
                // This flag chooses http or https in the rule address when the override is on.
                UpdateSuggestedSessionServiceProxyRule();
                UpdateSuggestedFileServerProxyRule();
            }
        }

        public bool SessionServiceOverrideConfiguration
        {
            get => configuration.SessionServiceOverrideConfiguration;
            set
            {
                if (configuration.SessionServiceOverrideConfiguration == value)
                    return;

                configuration.SessionServiceOverrideConfiguration = value;
                NotifyConfigurationChanged(nameof(SessionServiceOverrideConfiguration));
                // The override flag decides whether both rules point at the session service port
                // and security or at the identification service ones.
                UpdateSuggestedSessionServiceProxyRule();
                UpdateSuggestedFileServerProxyRule();
            }
        }

        public bool SessionExpirationEnabled
        {
            get => configuration.SessionExpirationEnabled;
            set
            {
                if (configuration.SessionExpirationEnabled == value)
                    return;

                configuration.SessionExpirationEnabled = value;
                NotifyConfigurationChanged(nameof(SessionExpirationEnabled));
            }
        }

        public int SessionExpirationTimeoutInterval
        {
            // The configuration stores a TimeSpan but the page edits whole days. The cast
            // truncates, so an interval of 36 hours reads as 1.
            get => (int)configuration.SessionExpirationTimeoutInterval.TotalDays;
            set
            {
                // Setting 7 stores exactly 7 days. If 36 hours is stored and the user sets 1, the
                // two values differ, so the stored value becomes 24 hours and a change is
                // reported.
                var newValue = TimeSpan.FromDays(value);
                if (configuration.SessionExpirationTimeoutInterval == newValue)
                    return;

                configuration.SessionExpirationTimeoutInterval = newValue;
                NotifyConfigurationChanged(nameof(SessionExpirationTimeoutInterval));
            }
        }

        public string SuggestedSessionServiceProxyRule
        {
            get => suggestedSessionServiceProxyRule;
            private set
            {
                // There is no equality check here: every rebuild raises PropertyChanged even when
                // the text is the same.
                suggestedSessionServiceProxyRule = value;
                RaisePropertyChanged(nameof(SuggestedSessionServiceProxyRule));
            }
        }

        public string SuggestedFileServerProxyRule
        {
            get => suggestedFileServerProxyRule;
            private set
            {
                suggestedFileServerProxyRule = value;
                RaisePropertyChanged(nameof(SuggestedFileServerProxyRule));
            }
        }

        /// <summary>
        /// The SSL list feeds the socket, identification and session service choices; the token
        /// list feeds the signing certificate choice.
        /// </summary>
        public ObservableCollection<CertificateViewModel> SslCertificates => sslCertificates.Collection;

        public ObservableCollection<CertificateViewModel> TokenCertificates => tokenCertificates.Collection;

        public CertificateViewModel SocketServerCertificate
        {
            get => socketServerCertificate;
            set
            {
                // The field is set before the comparison, so the binding always holds the value
                // just assigned, even when the configuration keeps its thumbprint.
                socketServerCertificate = value;

                // Due to the way this is displayed to the user, this will only be null if the selected SSL certificate
                // has gone missing.
                if (value == null && configuration.SocketServerCertificateThumbprint != null)
                {
                    configuration.SocketServerCertificateThumbprint = null;
                    NotifyConfigurationChanged(nameof(SocketServerCertificate));
                }
                else if (value != null && !value.Certificate.Thumbprint.Equals(configuration.SocketServerCertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    configuration.SocketServerCertificateThumbprint = value.Certificate.Thumbprint;
                    NotifyConfigurationChanged(nameof(SocketServerCertificate));
                }
                else
                    RaisePropertyChanged(nameof(SocketServerCertificate));
            }
        }

        /// <summary>
        /// Uses the same three-way rule as SocketServerCertificate, applied to the identification
        /// service thumbprint.
        /// </summary>
        public CertificateViewModel IdentificationServiceCertificate
        {
            get => identificationServiceCertificate;
            set
            {
                identificationServiceCertificate = value;

                // Due to the way this is displayed to the user, this will only be null if the selected SSL certificate
                // has gone missing.
                if (value == null && configuration.IdentificationServiceCertificateThumbprint != null)
                {
                    configuration.IdentificationServiceCertificateThumbprint = null;
                    NotifyConfigurationChanged(nameof(IdentificationServiceCertificate));
                }
                else if (value != null && !value.Certificate.Thumbprint.Equals(configuration.IdentificationServiceCertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    configuration.IdentificationServiceCertificateThumbprint = value.Certificate.Thumbprint;
                    NotifyConfigurationChanged(nameof(IdentificationServiceCertificate));
                }
                else
                    RaisePropertyChanged(nameof(IdentificationServiceCertificate));
            }
        }

        /// <summary>
        /// Uses the same three-way rule as SocketServerCertificate, applied to the session service
        /// thumbprint.
        /// </summary>
        public CertificateViewModel SessionServiceCertificate
        {
            get => sessionServiceCertificate;
            set
            {
                sessionServiceCertificate = value;

                // Due to the way this is displayed to the user, this will only be null if the selected SSL certificate
                // has gone missing.
                if (value == null && configuration.SessionServiceCertificateThumbprint != null)
                {
                    configuration.SessionServiceCertificateThumbprint = null;
                    NotifyConfigurationChanged(nameof(SessionServiceCertificate));
                }
                else if (value != null && !value.Certificate.Thumbprint.Equals(configuration.SessionServiceCertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    configuration.SessionServiceCertificateThumbprint = value.Certificate.Thumbprint;
                    NotifyConfigurationChanged(nameof(SessionServiceCertificate));
                }
                else
                    RaisePropertyChanged(nameof(SessionServiceCertificate));
            }
        }

        /// <summary>
        /// Uses the same three-way rule against the signing thumbprint, but its entries come from
        /// TokenCertificates rather than SslCertificates.
        /// </summary>
        public CertificateViewModel SelectedAuthenticationTokenCertificate
        {
            get => selectedAuthenticationTokenCertificate;
            set
            {
                selectedAuthenticationTokenCertificate = value;

                // Due to the way this is displayed to the user, this will only be null if the selected authentication
                // token signing certificate has gone missing.
                if (value == null && configuration.AuthenticationTokenSigningCertificateThumbprint != null)
                {
                    configuration.AuthenticationTokenSigningCertificateThumbprint = null;
                    NotifyConfigurationChanged(nameof(SelectedAuthenticationTokenCertificate));
                }
                else if (value != null && !value.Certificate.Thumbprint.Equals(configuration.AuthenticationTokenSigningCertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    configuration.AuthenticationTokenSigningCertificateThumbprint = value.Certificate.Thumbprint;
                    NotifyConfigurationChanged(nameof(SelectedAuthenticationTokenCertificate));
                }
                else
                    RaisePropertyChanged(nameof(SelectedAuthenticationTokenCertificate));
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Both reload commands share one handler. They refresh only the list and do not re-match
        /// the selected certificates the way Initialize does.
        /// </summary>
        public void ReloadSslCertificates() => ReloadCertificates(sslCertificates);

        public void ReloadTokenCertificates() => ReloadCertificates(tokenCertificates);

        /// <summary>
        /// async void: non-critical exceptions from UpdateAsync are logged and shown to the user;
        /// critical ones go straight to the synchronization context.
        /// </summary>
        private async void ReloadCertificates(ICertificateViewModelCollection certificates)
        {
            try
            {
                await certificates.UpdateAsync();
            }
            catch (Exception exception) when (!ExceptionHelper.IsCriticalException(exception))
            {
                Logger.Error("Failed to update available certificates. See the exception for details.", exception);
                // Interpolating the exception calls its ToString, so the dialog shows the full
                // exception text, including the stack trace, and the same exception is logged.
                displayService.ShowError("Error updating available certificates",
                                               $"An error occurred when trying to update available certificates: '{exception}'.");
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// base.Initialize runs first, so validation errors are synced before any certificate
        /// loads. As an async void override, this returns to its caller as soon as the first await
        /// yields.
        /// </summary>
        public override async void Initialize()
        {
            base.Initialize();
            try
            {
                // The lists load one after the other. If the SSL update throws, the token list is
                // not loaded and none of the selections below are restored.
                await sslCertificates.UpdateAsync();
                await tokenCertificates.UpdateAsync();

                // A stored thumbprint with no matching entry makes FirstOrDefault return null; the
                // setter then clears the thumbprint and reports a change. A matching entry takes
                // the setter's no-change branch. A null thumbprint leaves the selection unset.
                if (configuration.SocketServerCertificateThumbprint != null)
                {
                    SocketServerCertificate = SslCertificates.FirstOrDefault(c =>
                        c.Certificate.Thumbprint.Equals(configuration.SocketServerCertificateThumbprint, StringComparison.OrdinalIgnoreCase));
                }

                if (configuration.IdentificationServiceCertificateThumbprint != null)
                {
                    IdentificationServiceCertificate = SslCertificates.FirstOrDefault(c =>
                        c.Certificate.Thumbprint.Equals(configuration.IdentificationServiceCertificateThumbprint, StringComparison.OrdinalIgnoreCase));
                }

                if (configuration.SessionServiceCertificateThumbprint != null)
                {
                    SessionServiceCertificate = SslCertificates.FirstOrDefault(c =>
                        c.Certificate.Thumbprint.Equals(configuration.SessionServiceCertificateThumbprint, StringComparison.OrdinalIgnoreCase));
                }

                if (configuration.AuthenticationTokenSigningCertificateThumbprint != null)
                {
                    SelectedAuthenticationTokenCertificate = TokenCertificates.FirstOrDefault(c =>
                        c.Certificate.Thumbprint.Equals(configuration.AuthenticationTokenSigningCertificateThumbprint, StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception exception) when (!ExceptionHelper.IsCriticalException(exception))
            {
                // Any selection not restored before the failure stays null.
                Logger.Error("Failed to update available certificates. See the exception for details.", exception);
                displayService.ShowError("Error updating available certificates",
                                               $"An error occurred when trying to update available certificates: '{exception}'.");
            }
        }

        protected override void DoHandleConfigurationUpdate()
        {
            // All five flags are raised because the policy's answers depend on the configuration,
            // and bound controls re-read a flag only when its name is raised.
            RaisePropertyChanged(nameof(SocketServerSecurityFieldEnabled));
            RaisePropertyChanged(nameof(IdentificationServiceSecurityFieldEnabled));
            RaisePropertyChanged(nameof(SessionServiceSecurityFieldEnabled));
            RaisePropertyChanged(nameof(SessionServiceOverrideConfigurationFieldsEnabled));
            RaisePropertyChanged(nameof(SessionExpirationFieldEnabled));
        }
        #endregion

        #region Private Methods

        private void UpdateSuggestedSessionServiceProxyRule()
        {
            var currentHostedServiceAddress = SessionServiceOverrideConfiguration
                ? $"http{(configuration.SessionServiceSecurityDisabled ? string.Empty : "s")}://{configuration.Hostname}:{configuration.SessionServicePort}/"
                : $"http{(configuration.IdentificationServiceSecurityDisabled ? string.Empty : "s")}://{configuration.Hostname}:{configuration.IdentificationServicePort}/";

            // With no proxy base URL, the empty-case resource text gets the address as its only
            // argument. Otherwise the text gets the base URL, a newline and the address as
            // arguments 0, 1 and 2.
            SuggestedSessionServiceProxyRule = string.IsNullOrEmpty(SessionServiceProxyBaseUrl)
                ? string.Format(TextResources.UpdateSuggestedSessionServiceProxyRuleMessageWhenEmpty, currentHostedServiceAddress)
                : string.Format(TextResources.UpdateSuggestedSessionServiceProxyRuleMessageWhenNotEmpty, SessionServiceProxyBaseUrl, Environment.NewLine, currentHostedServiceAddress);
        }

        private void UpdateSuggestedFileServerProxyRule()
        {
            // Chooses the address the same way as the session rule, including the
            // SessionServiceOverrideConfiguration switch, so both rules point at the same hosted
            // service.
            var currentHostedServiceAddress = SessionServiceOverrideConfiguration
                ? $"http{(configuration.SessionServiceSecurityDisabled ? string.Empty : "s")}://{configuration.Hostname}:{configuration.SessionServicePort}/"
                : $"http{(configuration.IdentificationServiceSecurityDisabled ? string.Empty : "s")}://{configuration.Hostname}:{configuration.IdentificationServicePort}/";

            // Uses the same empty test and argument order as the session rule, keyed on the
            // external file download base URL.
            SuggestedFileServerProxyRule = string.IsNullOrEmpty(ExternalFileDownloadServiceProxyBaseUrl)
                ? string.Format(TextResources.UpdateSuggestedFileServerProxyRuleMessageWhenEmpty, currentHostedServiceAddress)
                : string.Format(TextResources.UpdateSuggestedFileServerProxyRuleWhenNotEmpty,
                    ExternalFileDownloadServiceProxyBaseUrl,
                    Environment.NewLine,
                    currentHostedServiceAddress);
        }

        private void AddPropertyToErrorMappings()
        {
            // Each code maps to one property, so the base class can show its message on that
            // field. SocketServerPort and IdentificationServicePort each receive two codes, and
            // their messages are concatenated when both are active. Codes not listed here are
            // dropped during the base class sync.
            AddErrorMapping(MobileModuleValidationErrorCode.MobileServerHostnameNotSpecified, nameof(Hostname));
            AddErrorMapping(MobileModuleValidationErrorCode.IdentificationServiceCertificateThumbprintNotSpecified, nameof(IdentificationServiceCertificate));
            AddErrorMapping(MobileModuleValidationErrorCode.SecureAndNonSecureServicesOnSamePort, nameof(IdentificationServicePort));
            AddErrorMapping(MobileModuleValidationErrorCode.SessionServiceCertificateThumbprintNotSpecified, nameof(SessionServiceCertificate));
            AddErrorMapping(MobileModuleValidationErrorCode.InvalidSocketPort, nameof(SocketServerPort));
            AddErrorMapping(MobileModuleValidationErrorCode.SocketAndWebServicesOnTheSamePort, nameof(SocketServerPort));
            AddErrorMapping(MobileModuleValidationErrorCode.InvalidIdentificationServicePort, nameof(IdentificationServicePort));
            AddErrorMapping(MobileModuleValidationErrorCode.InvalidSessionServicePort, nameof(SessionServicePort));
            AddErrorMapping(MobileModuleValidationErrorCode.SocketServerCertificateThumbprintNotSpecified, nameof(SocketServerCertificate));
            AddErrorMapping(MobileModuleValidationErrorCode.AuthenticationTokenSigningCertificateNotSpecified, nameof(SelectedAuthenticationTokenCertificate));
            AddErrorMapping(MobileModuleValidationErrorCode.MobileSessionExpirationLessThanOneDay, nameof(SessionExpirationTimeoutInterval));
        }
        #endregion
    }
}
