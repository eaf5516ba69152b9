using System;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Database;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Mobile
{
    /// <summary>
    /// Validation error code formatter for <see cref="MobileModuleValidationErrorCode"/> validation error codes.
    /// </summary>
    internal sealed class MobileModuleErrorCodeFormatter : AbstractValidationErrorCodeFormatter<MobileModuleValidationErrorCode>
    {
        #region Methods

        /// <summary>
        /// Maps each validation code to its localised message. Any code not listed here yields
        /// null.
        /// </summary>
        protected override string Format(MobileModuleValidationErrorCode validationErrorCode)
        { // This determines what is shown in the environment validation errors panel.
            switch (validationErrorCode)
            {
                case MobileModuleValidationErrorCode.ApnsCertificateThumbprintNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodeApnsCertificateThumbprintNotSpecified;
                case MobileModuleValidationErrorCode.ApnsHostnameNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodeApnsHostnameNotSpecified;
                case MobileModuleValidationErrorCode.ApnsPortNotValid:
                    return TextResources.MobileModuleValidationErrorCodeApnsPortNotValid;
                case MobileModuleValidationErrorCode.AuthenticationTokenSigningCertificateNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodeAuthenticationTokenSigningCertificateNotSpecified;
                case MobileModuleValidationErrorCode.FcmUrlInvalid:
                    return TextResources.MobileModuleValidationErrorCodeFcmUrlInvalid;
                case MobileModuleValidationErrorCode.FcmUrlNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodeFcmUrlNotSpecified;
                case MobileModuleValidationErrorCode.IdentificationServiceCertificateThumbprintNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodeIdentificationServiceCertificateThumbprintNotSpecified;
                case MobileModuleValidationErrorCode.InvalidSocketPort:
                    return TextResources.MobileModuleValidationErrorCodeInvalidSocketPort;
                case MobileModuleValidationErrorCode.InvalidIdentificationServicePort:
                    return TextResources.MobileModuleValidationErrorCodeInvalidIdentificationServicePort;
                case MobileModuleValidationErrorCode.InvalidSessionServicePort:
                    return TextResources.MobileModuleValidationErrorCodeInvalidSessionServicePort;
                case MobileModuleValidationErrorCode.MobileServerHostnameNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodeMobileServerHostnameNotSpecified;
                case MobileModuleValidationErrorCode.MobileSessionExpirationLessThanOneDay:
                    return TextResources.MobileModuleValidationErrorCodeMobileSessionExpirationLessThanOneDay;
                case MobileModuleValidationErrorCode.SocketServerCertificateThumbprintNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodeSocketServerCertificateThumbprintNotSpecified;
                case MobileModuleValidationErrorCode.SessionServiceCertificateThumbprintNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodeSessionServiceCertificateThumbprintNotSpecified;
                case MobileModuleValidationErrorCode.SocketAndWebServicesOnTheSamePort:
                    return TextResources.MobileModuleValidationErrorCodeSocketAndWebServicesOnTheSamePort;
                case MobileModuleValidationErrorCode.PoolConnectionStringInvalidFormat:
                    return TextResources.MobileModuleValidationErrorCodePoolConnectionStringInvalidFormat;
                case MobileModuleValidationErrorCode.PoolConnectionStringNotSpecified:
                    return TextResources.MobileModuleValidationErrorCodePoolConnectionStringNotSpecified;
                case MobileModuleValidationErrorCode.SecureAndNonSecureServicesOnSamePort:
                    return TextResources.MobileModuleValidationErrorCodeSecureAndNonSecureServicesOnSamePort;
                // Codes not listed here return null, so they have no text of their own in the
                // errors panel.
                default:
                    return null;
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// View model for the chat server pooling feature configuration.
    /// </summary>
    internal sealed class MobileChatServerPoolingConfigurationViewModel : AbstractValidatingPageViewModel
    {
        #region Fields

        private readonly CloneableMobileModuleConfiguration configuration;
        private readonly IMobileConfigurationPolicy mobileConfigurationPolicy;

        #endregion Fields

        public MobileChatServerPoolingConfigurationViewModel(CloneableMobileModuleConfiguration configuration,
                                                             DatabaseInstallationWorkflowViewModel databaseInstallationWorkflowViewModel,
                                                             IValidationErrorCodeProvider errorCodeProvider,
                                                             IValidationErrorCodeFormatter errorCodeFormatter,
                                                             IConfigurationValidationManager configurationValidationManager,
                                                             IConfigurationUpdateNotifier configurationUpdateNotifier,
                                                             IMobileConfigurationPolicy mobileConfigurationPolicy)
            : base(TextResources.MobileChatServerPoolingFeatureConfigurationTitle,
                   TextResources.MobileChatServerPoolingFeatureConfigurationDescription,
                   errorCodeFormatter,
                   errorCodeProvider,
                   configurationValidationManager,
                   configurationUpdateNotifier)
        {
            // The database workflow view model is not checked here and may be null.
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(mobileConfigurationPolicy, nameof(mobileConfigurationPolicy));

            this.configuration = configuration;
            this.mobileConfigurationPolicy = mobileConfigurationPolicy;
            this.DatabaseInstallationWorkflowViewModel = databaseInstallationWorkflowViewModel;

            // Error mappings are registered in the constructor, so validation errors can be shown
            // against their fields from the first validation onward.
            this.AddPropertyToErrorMappings();
        }

        #region Properties

        /// <summary>
        /// Gets or sets whether pooling is enabled.
        /// </summary>
        public bool IsServerPoolingEnabled
        {
            get { return configuration.PoolingEnabled; }
            set
            {
                // The early return stops a configuration change being reported when the value
                // assigned equals the current one.
                if (configuration.PoolingEnabled == value)
                    return;

                configuration.PoolingEnabled = value;
                NotifyConfigurationChanged(nameof(IsServerPoolingEnabled));
            }
        }

        /// <summary>
        /// Gets whether pooling feature configuration is enabled.
        /// </summary>
        public bool IsServerPoolingFieldEnabled
        {
            get { return mobileConfigurationPolicy.IsServerPoolingConfigurationApplicable(configuration); }
        }

        /// <summary>
        /// Gets or sets the server pooling connection string.
        /// </summary>
        public string ServerPoolingConnectionString
        {
            get { return configuration.DatabaseConnectionString; }
            set
            {
                // Writes are dropped while the policy says pooling settings do not apply. The
                // stored connection string is kept as it was rather than cleared.
                if (!IsServerPoolingFieldEnabled)
                    return;

                // Ordinal comparison means that a change in letter case alone still counts as a
                // change and is reported.
                if (string.Equals(configuration.DatabaseConnectionString, value, StringComparison.Ordinal))
                    return;

                configuration.DatabaseConnectionString = value;
                NotifyConfigurationChanged(nameof(ServerPoolingConnectionString));
            }
        }

        /// <summary>
        /// Gets a reference to the view model for the database installation workflow.
        /// </summary>
        public DatabaseInstallationWorkflowViewModel DatabaseInstallationWorkflowViewModel { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Whether the pooling field can be edited depends on the rest of the configuration, so it
        /// is re-evaluated after every configuration update.
        /// </summary>
        protected override void DoHandleConfigurationUpdate()
        {
            RaisePropertyChanged(nameof(IsServerPoolingFieldEnabled));
        }

        /// <summary>
        /// Both connection string error codes point to the same field, so either of them marks the
        /// connection string input as invalid.
        /// </summary>
        private void AddPropertyToErrorMappings()
        {
            AddErrorMapping(MobileModuleValidationErrorCode.PoolConnectionStringNotSpecified, nameof(ServerPoolingConnectionString));
            AddErrorMapping(MobileModuleValidationErrorCode.PoolConnectionStringInvalidFormat, nameof(ServerPoolingConnectionString));
        }

        #endregion Methods
    }

    /// <summary>
    /// View model for configuration of the Android features of the Chat module
    /// </summary>
    internal sealed class MobileChatAndroidFeatureConfigurationViewModel : AbstractValidatingPageViewModel
    {
        #region Fields

        private readonly CloneableMobileModuleConfiguration configuration;
        private readonly IMobileConfigurationPolicy mobileConfigurationPolicy;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="MobileChatAndroidFeatureConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="configuration">
        /// The Android push notification feature configuration.
        /// </param>
        /// <param name="errorCodeProvider">
        /// The error code provider.
        /// </param>
        /// <param name="errorCodeFormatter">
        /// The error code formatter.
        /// </param>
        /// <param name="configurationValidationManager">
        /// The configuration validation manager.
        /// </param>
        /// <param name="configurationUpdateNotifier">
        /// The configuration update notifier.
        /// </param>
        /// <param name="mobileConfigurationPolicy">
        /// The object defining policies for mobile feature configuration.
        /// </param>
        public MobileChatAndroidFeatureConfigurationViewModel(CloneableMobileModuleConfiguration configuration,
                                                              IValidationErrorCodeProvider errorCodeProvider,
                                                              IValidationErrorCodeFormatter errorCodeFormatter,
                                                              IConfigurationValidationManager configurationValidationManager,
                                                              IConfigurationUpdateNotifier configurationUpdateNotifier,
                                                              IMobileConfigurationPolicy mobileConfigurationPolicy)
            : base(TextResources.MobileChatAndroidFeatureConfigurationTitle,
                   TextResources.MobileChatAndroidFeatureConfigurationDescription,
                   errorCodeFormatter, errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(mobileConfigurationPolicy, nameof(mobileConfigurationPolicy));

            this.configuration = configuration;
            this.mobileConfigurationPolicy = mobileConfigurationPolicy;

            // Mappings are registered once, at construction.
            this.AddPropertyToErrorMappings();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets whether the Android settings below the device support selector are active.
        /// </summary>
        public bool IsAndroidDeviceSupportFieldEnabled
        {
            get { return mobileConfigurationPolicy.IsAndroidConfigurationRequired(configuration); }
        }

        /// <summary>
        /// Gets or sets whether support for Android devices is enabled.
        /// </summary>
        public bool IsAndroidDeviceSupportEnabled
        {
            get
            { return configuration.SupportedPlatforms.HasFlag(MobilePlatforms.Android); }
            set
            {
                // Returning early when the flag already matches avoids a redundant change
                // notification. Other platform flags are never touched.
                if (configuration.SupportedPlatforms.HasFlag(MobilePlatforms.Android) == value)
                    return;

                // Setting or clearing only the Android bit leaves every other flag in
                // SupportedPlatforms as it is.
                if (value)
                    configuration.SupportedPlatforms |= MobilePlatforms.Android;
                else
                    configuration.SupportedPlatforms &= ~MobilePlatforms.Android;

                NotifyConfigurationChanged(nameof(IsAndroidDeviceSupportEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the Firebase Cloud Messaging (FCM) push service URL.
        /// </summary>
        public string AndroidPushServiceUrl
        {
            get { return configuration.FcmPushServiceUrl; }
            set
            {
                if (string.Equals(configuration.FcmPushServiceUrl, value, StringComparison.Ordinal))
                    return;

                configuration.FcmPushServiceUrl = value;
                NotifyConfigurationChanged(nameof(AndroidPushServiceUrl));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Whether the Android support field is enabled depends on the rest of the configuration,
        /// so it is re-raised after every update.
        /// </summary>
        protected override void DoHandleConfigurationUpdate()
        {
            RaisePropertyChanged(nameof(IsAndroidDeviceSupportFieldEnabled));
        }

        /// <summary>
        /// Both FCM URL error codes are shown against the URL field.
        /// </summary>
        private void AddPropertyToErrorMappings()
        {
            AddErrorMapping(MobileModuleValidationErrorCode.FcmUrlNotSpecified, nameof(AndroidPushServiceUrl));
            AddErrorMapping(MobileModuleValidationErrorCode.FcmUrlInvalid, nameof(AndroidPushServiceUrl));
        }

        #endregion Methods
    }

    /// <summary>
    /// View model for configuration of the Apple features of the Chat module
    /// </summary>
    internal sealed class MobileChatAppleFeatureConfigurationViewModel : AbstractValidatingPageViewModel
    {
        #region Fields

        private readonly CloneableMobileModuleConfiguration configuration;
        private readonly IMobileConfigurationPolicy mobileConfigurationPolicy;
        private readonly ICertificateViewModelCollection certificates;
        private readonly IMessageDisplayService displayService;
        private CertificateViewModel certificate;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="MobileChatAppleFeatureConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="configuration">
        /// The Apple push notification feature configuration.
        /// </param>
        /// <param name="displayService">
        /// Message display service
        /// </param>
        /// <param name="certificateViewModelCollection">
        /// View slice containing the view models
        /// </param>
        /// <param name="errorCodeProvider">
        /// The error code provider.
        /// </param>
        /// <param name="errorCodeFormatter">
        /// The error code formatter.
        /// </param>
        /// <param name="configurationValidationManager">
        /// The configuration validation manager.
        /// </param>
        /// <param name="configurationUpdateNotifier">
        /// The configuration update notifier.
        /// </param>
        /// <param name="mobileConfigurationPolicy">
        /// The object defining policies for mobile feature configuration.
        /// </param>
        public MobileChatAppleFeatureConfigurationViewModel(CloneableMobileModuleConfiguration configuration,
                                                            IMessageDisplayService displayService,
                                                            ICertificateViewModelCollection certificateViewModelCollection,
                                                            IValidationErrorCodeProvider errorCodeProvider,
                                                            IValidationErrorCodeFormatter errorCodeFormatter,
                                                            IConfigurationValidationManager configurationValidationManager,
                                                            IConfigurationUpdateNotifier configurationUpdateNotifier,
                                                            IMobileConfigurationPolicy mobileConfigurationPolicy)
            : base(TextResources.MobileChatAppleFeatureConfigurationTitle,
                   TextResources.MobileChatAppleFeatureConfigurationDescription,
                   errorCodeFormatter, errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(displayService, nameof(displayService));
            AssertionHelper.NotNull(certificateViewModelCollection, nameof(certificateViewModelCollection));
            AssertionHelper.NotNull(mobileConfigurationPolicy, nameof(mobileConfigurationPolicy));

            this.configuration = configuration;
            this.displayService = displayService;
            this.certificates = certificateViewModelCollection;
            this.mobileConfigurationPolicy = mobileConfigurationPolicy;

            // Mappings are registered once, at construction. The certificates are not loaded until
            // Initialize runs.
            this.AddPropertyToErrorMappings();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets whether the Apple settings below the device support selector are active.
        /// </summary>
        public bool IsAppleDeviceSupportFieldEnabled
        {
            get { return mobileConfigurationPolicy.IsAppleConfigurationApplicable(configuration); }
        }

        /// <summary>
        /// Gets or sets whether support for Apple devices is enabled.
        /// </summary>
        public bool IsAppleDeviceSupportEnabled
        {
            get { return configuration.SupportedPlatforms.HasFlag(MobilePlatforms.Apple); }
            set
            {
                // Returning early when the flag already matches avoids a redundant change
                // notification.
                if (configuration.SupportedPlatforms.HasFlag(MobilePlatforms.Apple) == value)
                    return;

                // Setting or clearing only the Apple bit leaves the other platform flags as they
                // are.
                if (value)
                    configuration.SupportedPlatforms |= MobilePlatforms.Apple;
                else
                    configuration.SupportedPlatforms &= ~MobilePlatforms.Apple;

                NotifyConfigurationChanged(nameof(IsAppleDeviceSupportEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the Apple Push Notification Server (APNS) hostname.
        /// </summary>
        public string ApnsHostname
        {
            get { return configuration.ApnsHostname; }
            set
            {
                // Ordinal comparison means that a hostname differing only in letter case is still
                // reported as a change.
                if (string.Equals(configuration.ApnsHostname, value, StringComparison.Ordinal))
                    return;

                configuration.ApnsHostname = value;
                NotifyConfigurationChanged(nameof(ApnsHostname));
            }
        }

        /// <summary>
        /// Gets or sets the APNS hostname port.
        /// </summary>
        public int ApnsPort
        {
            get { return configuration.ApnsPort; }
            set
            {
                // There is no range check here. An invalid port is stored as entered and reported
                // through ApnsPortNotValid.
                if (configuration.ApnsPort == value)
                    return;

                configuration.ApnsPort = value;
                NotifyConfigurationChanged(nameof(ApnsPort));
            }
        }

        /// <summary>
        /// Gets or sets whether the APNS certificate revocation check is disabled.
        /// </summary>
        public bool IsApnsCertificateRevocationCheckDisabled
        {
            get { return configuration.ApnsCertificateRevocationCheckDisabled; }
            set
            {
                if (configuration.ApnsCertificateRevocationCheckDisabled == value)
                    return;

                configuration.ApnsCertificateRevocationCheckDisabled = value;
                NotifyConfigurationChanged(nameof(IsApnsCertificateRevocationCheckDisabled));
            }
        }

        /// <summary>
        /// Gets or sets whether APNS is disabled.
        /// </summary>
        public bool IsApnsDisabled
        {
            get { return configuration.IsApnsDisabled; }
            set
            {
                if (configuration.IsApnsDisabled == value)
                    return;

                configuration.IsApnsDisabled = value;
                NotifyConfigurationChanged(nameof(IsApnsDisabled));
            }
        }

        /// <summary>
        /// Gets whether the APNS server configuration settings are editable.
        /// </summary>
        public bool AreApnsSettingsConfigurable
        {
            get { return mobileConfigurationPolicy.IsAppleApnsConfigurationRequired(configuration); }
        }

        /// <summary>
        /// Gets or sets whether long polling is enabled.
        /// </summary>
        public bool IsLongPollingEnabled
        {
            get { return configuration.LongPollingEnabled; }
            set
            {
                if (configuration.LongPollingEnabled == value)
                    return;

                configuration.LongPollingEnabled = value;
                NotifyConfigurationChanged(nameof(IsLongPollingEnabled));
            }
        }

        /// <summary>
        /// Gets the available certificates.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CertificateViewModel> Certificates
        {
            get
            {
                return certificates.Collection;
            }
        }

        /// <summary>
        /// Gets the currently configured SSL certificate that should be used by Mobile Connect on Apple devices to connect to their notification servers in a secure manner.
        /// </summary>
        /// <remarks>This also sets a configuration, even though it might seem like it doesn't.</remarks>
        public CertificateViewModel ApnsCertificate
        {
            get
            {
                return this.certificate;
            }
            set
            {
                // The backing field is updated on every call, before any comparison, so the view
                // always shows the last value assigned, even when the configuration stays the
                // same.
                this.certificate = value;

                // Fire an update, but only if this is a valid change
                if (value == null && configuration.ApnsCertificateThumbprint != null)
                {
                    configuration.ApnsCertificateThumbprint = null;
                    NotifyConfigurationChanged(nameof(ApnsCertificate));
                }
                else if (value != null && !value.Certificate.Thumbprint.Equals(configuration.ApnsCertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the thumbprint is written to the configuration. The selected view model
                    // itself lives only in this page.
                    configuration.ApnsCertificateThumbprint = value.Certificate.Thumbprint;
                    NotifyConfigurationChanged(nameof(ApnsCertificate));
                }
                else
                    this.RaisePropertyChanged(nameof(ApnsCertificate));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Updates the list of available certificates.
        /// </summary>
        public async void ReloadCertificates()
        {
            // The selection is not re-matched after a reload here. Only Initialize looks up the
            // configured certificate again.
            try
            {
                await certificates.UpdateAsync();
            }
            catch (Exception exception)
            {
                if (exception.IsCriticalException())
                    throw;

                Common.Logging.Logger.Error("Failed to update available certificates. See the exception for details.", exception);

                this.displayService.ShowError("Error updating available certificates", string.Format("An error occurred when trying to update available certificates: '{0}'.", exception));
            }
        }

        /// <summary>
        /// Loads page content, such as certificate and service information.
        /// </summary>
        public override async void Initialize()
        { // This updates the certificate collection.
            // The base initialisation runs before the certificate list is loaded, so the page is
            // set up even if loading the certificates later fails.
            base.Initialize();

            try
            {
                // The collection has to be refreshed before the lookup below, because the
                // configured thumbprint is matched against whatever this update loads.
                await certificates.UpdateAsync();

                // With no thumbprint configured, nothing is selected, and the selection keeps
                // whatever value it already had.
                if (configuration.ApnsCertificateThumbprint != null)
                {
                    // Find the certificate that is currently configured
                    this.ApnsCertificate =
                        Certificates.FirstOrDefault(
                            c =>
                            c.Certificate.Thumbprint.Equals(configuration.ApnsCertificateThumbprint,
                                                            StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown rather than swallowed. Any other failure is
                // logged and shown to the user, and the page stays usable with whatever
                // certificates were already in the collection.
                if (exception.IsCriticalException())
                    throw;

                Common.Logging.Logger.Error("Failed to update available certificates. See the exception for details.", exception);

                this.displayService.ShowError("Error updating available certificates", string.Format("An error occurred when trying to update available certificates: '{0}'.", exception));
            }
        }

        /// <summary>
        /// Both the field availability and the APNS editability come from the policy and depend on
        /// the whole configuration, so both are re-raised after every update.
        /// </summary>
        protected override void DoHandleConfigurationUpdate()
        {
            RaisePropertyChanged(nameof(IsAppleDeviceSupportFieldEnabled));
            RaisePropertyChanged(nameof(AreApnsSettingsConfigurable));
        }

        /// <summary>
        /// The missing-thumbprint error is mapped to the certificate selector, since the thumbprint
        /// has no input field of its own.
        /// </summary>
        private void AddPropertyToErrorMappings()
        {
            AddErrorMapping(MobileModuleValidationErrorCode.ApnsHostnameNotSpecified, nameof(ApnsHostname));
            AddErrorMapping(MobileModuleValidationErrorCode.ApnsPortNotValid, nameof(ApnsPort));
            AddErrorMapping(MobileModuleValidationErrorCode.ApnsCertificateThumbprintNotSpecified, nameof(ApnsCertificate));
        }

        #endregion Methods
    }

    /// <summary>
    /// Provides a view model for chat feature policies
    /// </summary>
    internal sealed class MobilePoliciesConfigurationViewModel : AbstractValidatingPageViewModel
    {
        #region Fields

        private readonly CloneableMobileModuleConfiguration configuration;
        private readonly IMobileConfigurationPolicy mobileConfigurationPolicy;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="MobilePoliciesConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="configuration">
        /// The chat policies feature configuration.
        /// </param>
        /// <param name="errorCodeProvider">
        /// The error code provider.
        /// </param>
        /// <param name="errorCodeFormatter">
        /// The error code formatter.
        /// </param>
        /// <param name="configurationValidationManager">
        /// The configuration validation manager.
        /// </param>
        /// <param name="configurationUpdateNotifier">
        /// The configuration update notifier.
        /// </param>
        /// <param name="mobileConfigurationPolicy">
        /// The object defining policies for mobile feature configuration.
        /// </param>
        public MobilePoliciesConfigurationViewModel(CloneableMobileModuleConfiguration configuration,
                                                    IValidationErrorCodeProvider errorCodeProvider,
                                                    IValidationErrorCodeFormatter errorCodeFormatter,
                                                    IConfigurationValidationManager configurationValidationManager,
                                                    IConfigurationUpdateNotifier configurationUpdateNotifier,
                                                    IMobileConfigurationPolicy mobileConfigurationPolicy)
            : base(TextResources.MobilePoliciesFeatureConfigurationTitle,
                   TextResources.MobilePoliciesFeatureConfigurationDescription,
                   errorCodeFormatter, errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(mobileConfigurationPolicy, nameof(mobileConfigurationPolicy));

            this.configuration = configuration;
            // This page registers no error mappings, so validation errors are not attached to any
            // of its fields.
            this.mobileConfigurationPolicy = mobileConfigurationPolicy;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets whether the notification message preview setting is available.
        /// </summary>
        public bool IsDisableNotificationMessagePreviewFieldEnabled
        {
            get { return mobileConfigurationPolicy.IsNotificationMessagePreviewConfigurationAvailable(configuration); }
        }

        /// <summary>
        /// Gets or sets whether copy paste is disabled.
        /// </summary>
        public bool IsCopyPasteDisabled
        {
            // The getter shows the value in effect after the policy is applied, while the setter
            // compares and writes the raw stored flag. A value equal to the stored flag is
            // therefore ignored, even when the displayed value differs from it.
            get { return mobileConfigurationPolicy.IsCopyPasteEffectivelyDisabled(configuration); }
            set
            {
                if (configuration.CopyPasteDisabled == value)
                    return;

                configuration.CopyPasteDisabled = value;
                NotifyConfigurationChanged(nameof(IsCopyPasteDisabled));
            }
        }

        /// <summary>
        /// Gets or sets whether notification conversation information is sent to mobile devices.
        /// </summary>
        public bool IsNotificationConversationInformationDisabled
        {
            // Reads the value in effect after the policy is applied. The setter checks against the
            // raw stored flag, in the same way as IsCopyPasteDisabled.
            get { return mobileConfigurationPolicy.IsNotificationConversationInformationEffectivelyDisabled(configuration); }
            set
            {
                if (configuration.NotificationConversationInformationDisabled == value)
                    return;

                configuration.NotificationConversationInformationDisabled = value;
                NotifyConfigurationChanged(nameof(IsNotificationConversationInformationDisabled));
            }
        }

        /// <summary>
        /// Gets or sets whether notification message previews are sent to mobile devices.
        /// </summary>
        public bool IsNotificationMessagePreviewDisabled
        {
            // Reads the value in effect after the policy is applied. The setter compares against
            // the raw NotificationMessagePreviewDisabled flag, not against this getter.
            get { return mobileConfigurationPolicy.IsNotificationMessagePreviewConfigurationEffectivelyDisabled(configuration); }
            set
            {
                if (configuration.NotificationMessagePreviewDisabled == value)
                    return;

                configuration.NotificationMessagePreviewDisabled = value;
                NotifyConfigurationChanged(nameof(IsNotificationMessagePreviewDisabled));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Any configuration change can alter whether the preview field is available and what value
        /// is in effect for it, so both properties are re-raised here even though no setter on this
        /// page changed them.
        /// </summary>
        protected override void DoHandleConfigurationUpdate()
        {
            RaisePropertyChanged(nameof(IsDisableNotificationMessagePreviewFieldEnabled));
            RaisePropertyChanged(nameof(IsNotificationMessagePreviewDisabled));
        }

        #endregion Methods
    }
}
