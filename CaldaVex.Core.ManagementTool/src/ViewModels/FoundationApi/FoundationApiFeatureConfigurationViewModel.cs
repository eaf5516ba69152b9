/*
 * Binds the Foundation API module's settings page to a cloneable module configuration. Each
 * property reads straight from that configuration, and its setter writes back and calls
 * NotifyConfigurationChanged only when the value really differs. Certificates come from a shared
 * certificate collection that Initialize and ReloadCertificates refresh asynchronously. After the
 * first refresh, Initialize picks the entry whose thumbprint matches the stored one. Validation
 * error codes are tied to property names at construction, and the certificate field's enabled
 * state is re-announced from DoHandleConfigurationUpdate.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.FoundationApi
{
  internal sealed class FoundationApiFeatureConfigurationViewModel : AbstractValidatingPageViewModel
  {
    private readonly CloneableFoundationApiModuleConfiguration configuration;
    private readonly ICertificateViewModelCollection certificates;
    private readonly IMessageDisplayService displayService;
    private readonly IFoundationApiConfigurationPolicy foundationApiConfigurationPolicy;
    /// <summary>
    /// Kept apart from the configuration, which stores only the thumbprint string; the getter
    /// returns this field rather than looking the certificate up again.
    /// </summary>
    private CertificateViewModel selectedCertificate;

    public FoundationApiFeatureConfigurationViewModel(
      CloneableFoundationApiModuleConfiguration configuration,
      IMessageDisplayService displayService,
      ICertificateViewModelCollection certificateViewModelCollection,
      IValidationErrorCodeProvider errorCodeProvider,
      IValidationErrorCodeFormatter errorCodeFormatter,
      IFoundationApiConfigurationPolicy foundationApiConfigurationPolicy,
      IConfigurationValidationManager configurationValidationManager,
      IConfigurationUpdateNotifier configurationUpdateNotifier)
      : base(
        TextResources.ApiFeatureConfigurationTitle,
        TextResources.ApiFeatureConfigurationDescription,
        errorCodeFormatter,
        errorCodeProvider,
        configurationValidationManager,
        configurationUpdateNotifier)
    {
      AssertionHelper.NotNull(configuration, nameof(configuration));
      AssertionHelper.NotNull(displayService, nameof(displayService));
      AssertionHelper.NotNull(certificateViewModelCollection, nameof(certificateViewModelCollection));
      AssertionHelper.NotNull(errorCodeProvider, nameof(errorCodeProvider));
      AssertionHelper.NotNull(errorCodeFormatter, nameof(errorCodeFormatter));
      AssertionHelper.NotNull(foundationApiConfigurationPolicy, nameof(foundationApiConfigurationPolicy));

      this.configuration = configuration;
      this.displayService = displayService;
      certificates = certificateViewModelCollection;
      this.foundationApiConfigurationPolicy = foundationApiConfigurationPolicy;

      // Offers every value of the authentication method enum, in the order Enum.GetValues gives
      // them (by underlying value), as a view the page can bind its choices to; the chosen value
      // is read and written through SelectedAuthenticationMethod.
      AuthenticationMethods = new ListCollectionView(Enum.GetValues(typeof(FoundationApiAuthenticationMethod)).Cast<FoundationApiAuthenticationMethod>().ToList());

      AddPropertyToErrorMappings();
    }

    public ObservableCollection<CertificateViewModel> Certificates => certificates.Collection;

    public CertificateViewModel SelectedCertificate
    {
      get => selectedCertificate;
      set
      {
        selectedCertificate = value;
        // Three cases. Clearing the selection drops a stored thumbprint. A certificate whose
        // thumbprint differs, ignoring case, replaces it; a stored ab12 and a selected AB12 count
        // as the same. Otherwise nothing in the configuration changes and only PropertyChanged is
        // raised.
        if (value == null && configuration.HttpsCertificateThumbprint != null)
        {
          configuration.HttpsCertificateThumbprint = null;
          NotifyConfigurationChanged(nameof(SelectedCertificate));
        }
        else if (value != null && !value.Certificate.Thumbprint.Equals(configuration.HttpsCertificateThumbprint, StringComparison.OrdinalIgnoreCase))
        {
          configuration.HttpsCertificateThumbprint = value.Certificate.Thumbprint;
          NotifyConfigurationChanged(nameof(SelectedCertificate));
        }
        else
        {
          RaisePropertyChanged(nameof(SelectedCertificate));
        }
      }
    }

    /// <summary>
    /// Recomputed from the policy on every read; having no setter, it gets its change notice from
    /// DoHandleConfigurationUpdate.
    /// </summary>
    public bool IsSelectedCertificateFieldEnabled => foundationApiConfigurationPolicy.IsCertificateRequired(configuration);

    public bool SecurityDisabled
    {
      get => configuration.SecurityDisabled;
      set
      {
        if (configuration.SecurityDisabled == value)
        {
          return;
        }

        configuration.SecurityDisabled = value;
        NotifyConfigurationChanged(nameof(SecurityDisabled));
      }
    }

    public int Port
    {
      get => configuration.Port;
      set
      {
        if (configuration.Port == value)
        {
          return;
        }

        configuration.Port = value;
        NotifyConfigurationChanged(nameof(Port));
      }
    }

    public int SearchChannelsTimeout
    {
      // Exposed as whole seconds, and the cast truncates: a stored 2.5 s shows as 2, and writing 2
      // back then counts as a change because 2 s differs from 2.5 s.
      get => (int)configuration.SearchChannelsTimeout.TotalSeconds;
      set
      {
        var timeout = TimeSpan.FromSeconds(value);
        if (configuration.SearchChannelsTimeout == timeout)
        {
          return;
        }

        configuration.SearchChannelsTimeout = timeout;
        NotifyConfigurationChanged(nameof(SearchChannelsTimeout));
      }
    }

    public CollectionView AuthenticationMethods { get; }

    public FoundationApiAuthenticationMethod SelectedAuthenticationMethod
    {
      get => configuration.AuthenticationMethod;
      set
      {
        if (configuration.AuthenticationMethod == value)
        {
          return;
        }

        configuration.AuthenticationMethod = value;
        NotifyConfigurationChanged(nameof(SelectedAuthenticationMethod));
      }
    }

    public string SuperUser
    {
      get => configuration.SuperUser;
      set
      {
        // Ordinal comparison is case-sensitive, so changing admin to Admin is written and reported
        // as a change.
        if (string.Equals(configuration.SuperUser, value, StringComparison.Ordinal))
        {
          return;
        }

        configuration.SuperUser = value;
        NotifyConfigurationChanged(nameof(SuperUser));
      }
    }

    /// <summary>
    /// async void: an exception from the update is handled here, as in Initialize.
    /// </summary>
    public async void ReloadCertificates()
    {
      try
      {
        await certificates.UpdateAsync();
      }
      catch (Exception exception)
      {
        // Critical exceptions are rethrown; all others are logged and reported through the display
        // service instead of propagating.
        if (ExceptionHelper.IsCriticalException(exception))
        {
          throw;
        }

        Logger.Error("Failed to update available certificates. See the exception for details.", exception);
        displayService.ShowError(
          title: "Error updating available certificates",
          message: $"An error occurred when trying to update available certificates: '{exception}'.");
      }
    }

    public override async void Initialize()
    {
      // base.Initialize is called before any await, so its synchronous part runs before this
      // method returns to its caller.
      base.Initialize();

      try
      {
        await certificates.UpdateAsync();

        // Skipped when no thumbprint is stored, so the selection stays null and no change is
        // reported.
        if (configuration.HttpsCertificateThumbprint != null)
        {
          // If no loaded certificate has the stored thumbprint, FirstOrDefault yields null, and
          // the SelectedCertificate setter then clears the thumbprint from the configuration and
          // reports a change.
          SelectedCertificate = Certificates.FirstOrDefault(c => c.Certificate.Thumbprint.Equals(configuration.HttpsCertificateThumbprint, StringComparison.OrdinalIgnoreCase));
        }
      }
      catch (Exception exception)
      {
        // Same handling as ReloadCertificates: critical exceptions are rethrown, and any other
        // failure is logged and shown instead.
        if (ExceptionHelper.IsCriticalException(exception))
        {
          throw;
        }

        Logger.Error("Failed to update available certificates. See the exception for details.", exception);
        displayService.ShowError(
          title: "Error updating available certificates",
          message: $"An error occurred when trying to update available certificates: '{exception}'.");
      }
    }

    protected override void DoHandleConfigurationUpdate()
    {
      // IsSelectedCertificateFieldEnabled depends on the configuration but has no setter, so its
      // change notice has to be raised here.
      RaisePropertyChanged(nameof(IsSelectedCertificateFieldEnabled));
    }

    private void AddPropertyToErrorMappings()
    {
      // Pairs each error code with the property it concerns; the certificate code comes from the
      // management-side enum rather than the module enum, so codes of both types map to properties
      // of this page.
      AddErrorMapping(FoundationApiValidationErrorCode.ServicePortInvalid, nameof(Port));
      AddErrorMapping(FoundationApiValidationErrorCode.SuperUserNotSupplied, nameof(SuperUser));
      AddErrorMapping(FoundationApiManagementConfigurationValidationErrorCode.ServiceCertificateNotSupplied, nameof(SelectedCertificate));
      AddErrorMapping(FoundationApiValidationErrorCode.SearchChannelsTimeoutInvalid, nameof(SearchChannelsTimeout));
    }
  }
}
