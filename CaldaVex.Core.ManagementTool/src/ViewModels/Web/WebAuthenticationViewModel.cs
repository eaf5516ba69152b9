/*
 * Edits the sign-in part of a web module configuration for one settings page. Each setter writes
 * directly into the configuration object it was given and calls NotifyConfigurationChanged only
 * when the stored value really changes. The read-only availability and enabled flags ask the
 * policy on every read, and DoHandleConfigurationUpdate raises them again. The token-signing
 * certificate is kept as a thumbprint in the configuration and as a selected list item here.
 * Initialize must load the certificate list before that thumbprint can be turned back into a
 * selection. The constructor links validation error codes to property names so that each error
 * appears beside its field.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Web
{
    /// <summary>
    /// Settings page for sign-in: password, Windows, header and token-signing certificate, with
    /// redirect URLs. Availability flags come from the web configuration policy and are raised
    /// again after each configuration update.
    /// </summary>
    internal sealed class WebAuthenticationViewModel : AbstractValidatingPageViewModel
    {
        /// <summary>
        /// Certificates returns this object's Collection on every read, so the page shows whatever
        /// that collection holds after each UpdateAsync.
        /// </summary>
        private readonly ICertificateViewModelCollection certificates;
        private readonly IWebConfigurationPolicy webConfigurationPolicy;
        /// <summary>
        /// Held by reference and written by every setter, with no separate copy kept here, so each
        /// getter reads the current state of this one object.
        /// </summary>
        private readonly CloneableWebModuleConfiguration configuration;
        private readonly IMessageDisplayService displayService;

        /// <summary>
        /// Only the thumbprint of this item is stored in the configuration, and this field stays
        /// null until a selection is made or Initialize finds a match.
        /// </summary>
        private CertificateViewModel selectedAuthenticationTokenCertificate;

        public WebAuthenticationViewModel(
            CloneableWebModuleConfiguration configuration,          
            IMessageDisplayService displayService,
            ICertificateViewModelCollection certificateViewModelCollection,
            IValidationErrorCodeProvider errorCodeProvider,
            IValidationErrorCodeFormatter errorCodeFormatter,
            IConfigurationValidationManager configurationValidationManager,
            IConfigurationUpdateNotifier configurationUpdateNotifier,
            IWebConfigurationPolicy webConfigurationPolicy) :
            base(TextResources.WebAuthenticationFeatureConfigurationTitle,
                TextResources.WebAuthenticationFeatureConfigurationDescription,
                errorCodeFormatter,
                errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
        {
            // Only these four arguments are checked here; the validation and notification services
            // go straight to the base constructor.
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(displayService, "displayService");
            AssertionHelper.NotNull(certificateViewModelCollection, "certificateViewModelCollection");
            AssertionHelper.NotNull(webConfigurationPolicy, "webConfigurationPolicy");

            this.configuration = configuration;

            // The list is built once per view model and is never changed afterwards.
            var windowsAuthenticationProtocols = EnumerableUtilities.CreateEnumerable(
                WindowsAuthenticationProtocol.Kerberos, WindowsAuthenticationProtocol.Ntlm);

            this.certificates = certificateViewModelCollection;
            this.webConfigurationPolicy = webConfigurationPolicy;
            this.displayService = displayService;

            // Offers only Kerberos and NegotiateNTLM, in that order, as the Windows protocol
            // choices.
            WindowsAuthenticationProtocols = new ListCollectionView(windowsAuthenticationProtocols.ToList());
            // Runs after the base constructor, so the base class is set up before error mappings
            // are added to it.
            AddPropertyToErrorMappings();
        }

        public ObservableCollection<CertificateViewModel> Certificates {
            get { return certificates.Collection; }
        }

        public CollectionView WindowsAuthenticationProtocols { get; }

        public bool UsePasswordAuthentication
        {
            // Each Use…Authentication property reads or toggles a single flag in the mechanism set
            // and leaves the other flags as they are.
            get { return configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.Password); }

            set
            {
                // Returning early when the bit already matches the value means a binding that
                // writes back the same value does not mark the configuration as changed.
                if (configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.Password) == value)
                {
                    return;
                }

                if (value)
                {
                    // Sets one bit only; for example, Windows alone becomes Windows plus Password.
                    configuration.AuthenticationMechanisms |= AuthenticationMechanisms.Password;
                }
                else
                {
                    // Clears the Password bit and keeps every other mechanism bit as it was.
                    configuration.AuthenticationMechanisms &= ~AuthenticationMechanisms.Password;
                }
                
                NotifyConfigurationChanged();
                // Whether selection is effectively enabled depends on the mechanisms chosen, so it
                // is notified with every toggle.
                NotifyConfigurationChanged("IsAuthenticationMechanismSelectionEnabled");
            }
        }

        public bool UseWindowsAuthentication
        {
            get { return configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.Windows); }

            set
            {
                if (configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.Windows) == value)
                {
                    return;
                }

                if (value)
                {
                    configuration.AuthenticationMechanisms |= AuthenticationMechanisms.Windows;
                }
                else
                {
                    configuration.AuthenticationMechanisms &= ~AuthenticationMechanisms.Windows;
                }

                NotifyConfigurationChanged();
                NotifyConfigurationChanged("IsAuthenticationMechanismSelectionEnabled");
            }
        }

        public bool UsePreAuthenticatedHttpHeaderAuthentication
        {
            get {
                return configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.PreAuthenticatedHttpHeader);
            }

            set
            {
                if (configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.PreAuthenticatedHttpHeader) == value)
                {
                    return;
                }

                if (value)
                {
                    configuration.AuthenticationMechanisms |= AuthenticationMechanisms.PreAuthenticatedHttpHeader;
                }
                else
                {
                    configuration.AuthenticationMechanisms &= ~AuthenticationMechanisms.PreAuthenticatedHttpHeader;
                }

                NotifyConfigurationChanged();
                NotifyConfigurationChanged("IsAuthenticationMechanismSelectionEnabled");
            }
        }

        public string PreAuthenticatedHttpHeaderName
        {
            get { return configuration.PreAuthenticatedHttpHeaderName; }

            set {
                // Ordinal comparison, so "X-User" and "x-user" are different values and a change
                // of case alone is saved.
                if (string.Equals(configuration.PreAuthenticatedHttpHeaderName, value, StringComparison.Ordinal))
                {
                    return;
                }

                configuration.PreAuthenticatedHttpHeaderName = value;
                NotifyConfigurationChanged();
            }
        }

        public CertificateViewModel SelectedAuthenticationTokenCertificate
        {
            get { return selectedAuthenticationTokenCertificate;  }

            set
            {
                // The field is updated before the checks so the getter returns the new choice in
                // all three branches below.
                selectedAuthenticationTokenCertificate = value;

                // Clearing the selection clears the stored signing thumbprint; nothing is notified
                // when none was stored.
                if (value == null && !string.IsNullOrEmpty(configuration.AuthenticationTokenSigningCertificateThumbprint))
                {
                    // Clearing stores null rather than an empty string.
                    configuration.AuthenticationTokenSigningCertificateThumbprint = null;
                    NotifyConfigurationChanged();
                }
                else if(value != null &&
                         !value.Certificate.Thumbprint.Equals(configuration.AuthenticationTokenSigningCertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    // A stored null thumbprint never equals the selected one, so picking any
                    // certificate when none is stored takes this branch. The match ignores case,
                    // so "ab12" and "AB12" count as the same thumbprint and leave the stored
                    // casing unchanged.
                    configuration.AuthenticationTokenSigningCertificateThumbprint = value.Certificate.Thumbprint;
                    NotifyConfigurationChanged();
                }
                else
                {
                    // With no configuration change the binding is still told, so the list shows
                    // the selection made here.
                    RaisePropertyChanged();
                }
            }
        }

        public WindowsAuthenticationProtocol SelectedWindowsAuthenticationProtocol
        {
            get { return configuration.WindowsAuthenticationProtocol; }

            set
            {
                // Early return when the stored protocol is unchanged, so selecting it again in the
                // list sends no notification.
                if (configuration.WindowsAuthenticationProtocol == value)
                {
                    return;
                }

                configuration.WindowsAuthenticationProtocol = value;
                NotifyConfigurationChanged();
            }
        }

        public string LogOffRedirectUrl
        {
            get { return configuration.LogOffRedirectUrl; }

            set {
                // Ordinal comparison, as with the header name, so "/Logoff" and "/logoff" are
                // different URLs.
                if (string.Equals(configuration.LogOffRedirectUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                configuration.LogOffRedirectUrl = value;
                NotifyConfigurationChanged();
            }
        }

        public string AuthenticationFailureRedirectUrl
        {
            get { return configuration.AuthenticationFailureRedirectUrl; }

            set {
                // Same equal-value early return as the other URL, so an unchanged value sends no
                // notification.
                if (string.Equals(configuration.AuthenticationFailureRedirectUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                configuration.AuthenticationFailureRedirectUrl = value;
                NotifyConfigurationChanged();
            }
        }

        public bool IsAuthenticationMechanismSelectionEnabled
        {
            // The getter gives the policy's effective value, which may differ from the stored flag
            // that the setter compares and writes.
            get { return webConfigurationPolicy.IsAuthenticationMechanismSelectionEffectivelyEnabled(configuration); }

            set
            {
                // Compared with the stored flag, not the effective value, so the write happens
                // only when the stored value really changes.
                if (configuration.IsAuthenticationMechanismSelectionEnabled == value)
                {
                    return;
                }

                configuration.IsAuthenticationMechanismSelectionEnabled = value;
                NotifyConfigurationChanged();
            }
        }

        public bool IsAuthenticationFailureRedirectUrlAvailable
        {
            // These flags have no setters and are computed by the policy on every read;
            // DoHandleConfigurationUpdate raises them after each change.
            get { return webConfigurationPolicy.IsAuthenticationFailureRedirectUrlRequired(configuration); }
        }

        public bool IsLogOffRedirectUrlAvailable
        {
            get { return webConfigurationPolicy.IsLogOffRedirectUrlApplicable(configuration); }
        }

        public bool IsAuthenticationMechanismSelectionEnabledAvailable
        {
            get { return webConfigurationPolicy.IsAuthenticationMechanismSelectionAvailable(configuration); }
        }

        public bool UseWindowsAuthenticationFieldEnabled
        {
            // Despite its name, this returns whether the policy requires a Windows protocol for
            // the current configuration.
            get { return webConfigurationPolicy.IsWindowsAuthenticationProtocolRequired(configuration); }
        }

        public bool UsePreAuthenticatedHttpHeaderAuthenticationFieldEnabled
        {
            // Returns whether the policy requires a header name for the current configuration.
            get { return webConfigurationPolicy.IsPreAuthenticatedHttpHeaderNameRequired(configuration); }
        }

        /// <summary>
        /// Because the method is async void, it returns to the caller at the first await, so the
        /// caller cannot wait for the certificate match to finish. base.Initialize runs before that
        /// point.
        /// </summary>
        public override async void Initialize()
        {
            base.Initialize();

            try
            {
                // Certificates must be loaded before the stored signing thumbprint can be matched
                // to one of them.
                await this.certificates.UpdateAsync();

                // When no thumbprint is stored, the selection is left unset instead of being
                // searched for.
                if (configuration.AuthenticationTokenSigningCertificateThumbprint != null)
                {
                    // If no loaded certificate matches, the selection becomes null, which in turn
                    // clears the stored thumbprint.
                    SelectedAuthenticationTokenCertificate = Certificates.FirstOrDefault(c =>
                        c.Certificate.Thumbprint.Equals(configuration.AuthenticationTokenSigningCertificateThumbprint, StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown; all others are logged and shown to the user
                // instead.
                if (exception.IsCriticalException())
                {
                    // In an async void method, a rethrown exception is raised on the captured
                    // synchronization context rather than passed back to a caller.
                    throw;
                }

                // The exception is logged with its details so the full failure is kept even after
                // the user closes the message.
                Logger.Error("Failed to update available certificates. See the exception for details.", exception);

                // The message embeds exception.ToString(), so the user sees the exception type and
                // stack text as well as the message.
                this.displayService.ShowError("Error updating available certificates",
                    string.Format("An error occurred when trying to update available certificates: '{0}'.", exception));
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
                // Only the list is refreshed here; the thumbprint match that Initialize performs
                // is not run again, so the current selection stays as it is.
                await certificates.UpdateAsync();
            }
            catch (Exception exception)
            {
                if (exception.IsCriticalException())
                {
                    throw;
                }

                Logger.Error("Failed to update available certificates. See the exception for details.", exception);

                this.displayService.ShowError("Error updating available certificates",
                    string.Format("An error occurred when trying to update available certificates: '{0}'.", exception));
            }
        }

        /// <summary>
        /// Raises only the five policy-derived flags. IsAuthenticationMechanismSelectionEnabled is
        /// not raised here; the Use…Authentication setters raise it instead.
        /// </summary>
        protected override void DoHandleConfigurationUpdate()
        {
            RaisePropertyChanged("IsAuthenticationFailureRedirectUrlAvailable");
            RaisePropertyChanged("UseWindowsAuthenticationFieldEnabled");
            RaisePropertyChanged("UsePreAuthenticatedHttpHeaderAuthenticationFieldEnabled");
            RaisePropertyChanged("IsLogOffRedirectUrlAvailable");
            RaisePropertyChanged("IsAuthenticationMechanismSelectionEnabledAvailable");
        }

        private void AddPropertyToErrorMappings()
        {
            // An invalid mechanism combination is reported on the password checkbox alone, as the
            // first of the mechanism fields.
            AddErrorMapping(WebModuleValidationErrorCode.InvalidAuthenticationMechanismConfiguration, "UsePasswordAuthentication");
            // An empty header name is shown on the header name text field.
            AddErrorMapping(WebModuleValidationErrorCode.EmptyPreAuthenticatedHttpHeaderName, "PreAuthenticatedHttpHeaderName");
            // A missing signing certificate is shown on the certificate list, where the
            // certificate is picked.
            AddErrorMapping(WebModuleValidationErrorCode.AuthenticationTokenSigningCertificateNotSpecified, "SelectedAuthenticationTokenCertificate");
            // Invalid redirect URLs are reported on their own text fields. Each code here maps to
            // exactly one property.
            AddErrorMapping(WebModuleValidationErrorCode.InvalidLogOffRedirectUrl, "LogOffRedirectUrl");
            AddErrorMapping(WebModuleValidationErrorCode.InvalidAuthenticationFailureRedirectUrl, "AuthenticationFailureRedirectUrl");
        }
    }
}
