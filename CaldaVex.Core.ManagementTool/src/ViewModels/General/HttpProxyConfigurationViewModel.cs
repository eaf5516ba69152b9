using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents the view model of the <see cref="HttpProxyConfigurationView"/> item.
    /// </summary>
    internal sealed class HttpProxyConfigurationViewModel : 
        AbstractValidatingPageViewModel
    {
        #region Construction

        private readonly CloneableGeneralConfiguration generalConfiguration;
        private readonly IGeneralManagementConfigurationPolicy generalManagementConfigurationPolicy;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpProxyConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="generalConfiguration">The system configuration object in the current management session.</param>
        /// <param name="errorCodeFormatter">The error code formatter.</param>
        /// <param name="errorCodeProvider">The error code provider.</param>
        /// <param name="configurationValidationManager">The configurationValidationManager.</param>
        public HttpProxyConfigurationViewModel(
            CloneableGeneralConfiguration generalConfiguration,
            IValidationErrorCodeFormatter errorCodeFormatter,
            IValidationErrorCodeProvider errorCodeProvider,
            IConfigurationValidationManager configurationValidationManager,
            IConfigurationUpdateNotifier configurationUpdateNotifier,
            IGeneralManagementConfigurationPolicy generalManagementConfigurationPolicy)
            : base(
                  TextResources.NetworkConfigurationTitle,
                  TextResources.NetworkConfigurationDescription,
                  errorCodeFormatter,
                  errorCodeProvider,
                  configurationValidationManager,
                  configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            AssertionHelper.NotNull(generalManagementConfigurationPolicy, "generalManagementConfigurationPolicy");
            this.generalConfiguration = generalConfiguration;
            this.generalManagementConfigurationPolicy = generalManagementConfigurationPolicy;

            // Null or empty entries in the stored list are skipped, so they never appear as rows
            // in the view.
            ProxyBypassList = new EditableItemViewModelCollection<ProxyBypassUrl>();
            // The listeners are attached only after this loop, so loading the rows does not write
            // back to the configuration.
            foreach (string url in this.generalConfiguration.ProxyBypassList.Where(url => !string.IsNullOrEmpty(url)))
            {
                ProxyBypassList.Add(new ProxyBypassUrl(url));
            }

            RegisterListenersForProxyBypassUrlModifications();

            AddPropertyErrorMappings();
        }

        #endregion

        #region HTTP Proxy Configuration Properties for View Binding

        /// <summary>
        /// Gets whether the HTTP proxy configuration in general configuration can be enabled or not.
        /// </summary>
        public bool IsHttpProxyConfigurationFieldEnabled
        {
            get
            {
                // This is re-evaluated on every read, so the view sees a fresh value only when
                // DoHandleConfigurationUpdate raises the notification.
                return this.generalManagementConfigurationPolicy.IsHttpProxyConfigurationAvailable(this.generalConfiguration);
            }
        }

        /// <summary>
        /// Gets whether the HTTP proxy custom address field is enabled or not.
        /// </summary>
        public bool IsHttpProxyCustomAddressFieldEnabled
        {
            get
            {
                return generalManagementConfigurationPolicy.IsHttpProxyCustomAddressRequired(generalConfiguration);
            }
        }

        /// <summary>
        /// Gets or sets whether the proxy for HTTP requests is enabled or not.
        /// </summary>
        public bool IsHttpProxyEnabled
        {
            get
            {
                return generalConfiguration.IsHttpProxyEnabled;
            }
            set
            {
                // Returning early on an equal value avoids a needless configuration change
                // notification.
                if (generalConfiguration.IsHttpProxyEnabled == value)
                {
                    return;
                }
                generalConfiguration.IsHttpProxyEnabled = value;
                NotifyConfigurationChanged("IsHttpProxyEnabled");
            }
        }

        /// <summary>
        /// Gets or sets whether the system default proxy for HTTP requests is used or not.
        /// </summary>
        public bool UseSystemDefaultProxy
        {
            get
            {
                return generalConfiguration.UseSystemDefaultProxy;
            }
            set
            {
                if (generalConfiguration.UseSystemDefaultProxy == value)
                {
                    return;
                }
                generalConfiguration.UseSystemDefaultProxy = value;
                NotifyConfigurationChanged("UseSystemDefaultProxy");
            }
        }

        /// <summary>
        /// Gets or sets the custom proxy address.
        /// </summary>
        public string ProxyAddress
        {
            get
            {
                return generalConfiguration.ProxyAddress;
            }
            set
            {
                // This uses the default ordinal comparison, where null and an empty string count
                // as different values.
                if(string.Equals(generalConfiguration.ProxyAddress, value))
                {
                    return;
                }
                generalConfiguration.ProxyAddress = value;
                NotifyConfigurationChanged("ProxyAddress");
            }
        }

        /// <summary>
        /// Returns list of proxy bypass URLs binding to the user interface.
        /// </summary>
        public EditableItemViewModelCollection<ProxyBypassUrl> ProxyBypassList { get; private set; }

        #endregion

        #region AbstractValidatingPageViewModel Methods

        protected override void DoHandleConfigurationUpdate()
        {
            // These two flags are derived from the policy and the whole configuration, so they are
            // refreshed on every configuration update rather than on any single setter.
            RaisePropertyChanged("IsHttpProxyConfigurationFieldEnabled");
            RaisePropertyChanged("IsHttpProxyCustomAddressFieldEnabled");
        }

        #endregion

        #region System Configuration Change Handling

        /// <summary>
        /// Registers the listeners to the HTTP proxy configuratoin model change events.
        /// </summary>
        private void RegisterListenersForProxyBypassUrlModifications()
        {
            ProxyBypassList.ItemEdited += OnProxyBypassUrlItemEdited;
            ProxyBypassList.CollectionChanged += OnProxyBypassUrlCollectionChanged;
        }

        /// <summary>
        /// Handles the modification of the proxy bypass URL  collection.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="notifyCollectionChangedEventArgs">The event parameters.</param>
        private void OnProxyBypassUrlCollectionChanged(
            object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            switch (notifyCollectionChangedEventArgs.Action)
            {
                // A new row has no URL yet; it reaches the configuration through the edit handler
                // once its edit completes.
                case NotifyCollectionChangedAction.Add:
                    // Proxy bypass URL item added (we don't need to do anything when the item is added).
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // The Proxy bypass URL item removed.
                    RemoveProxyBypassUrlsFromConfiguration(notifyCollectionChangedEventArgs.OldItems.OfType<ProxyBypassUrl>());
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // The Proxy bypass URLs were cleared.
                    ClearProxyBypassUrlsInConfiguration();
                    break;
            }
        }

        /// <summary>
        /// Handles the edit of a proxy bypass URL.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="itemEditedEventArgs">The event parameters.</param>
        private void OnProxyBypassUrlItemEdited(
            object sender, ItemEditedEventArgs<ProxyBypassUrl> itemEditedEventArgs)
        {
            UpdateProxyBypassUrlInConfiguration(itemEditedEventArgs.EditedItem);
        }

        /// <summary>
        /// Removes the proxy bypass URLs from the configuration.
        /// </summary>
        /// <param name="proxyBypassUrls">The proxy bypass URLs.</param>
        private void RemoveProxyBypassUrlsFromConfiguration(IEnumerable<ProxyBypassUrl> proxyBypassUrls)
        {
            AssertionHelper.NotNull(proxyBypassUrls, "proxyBypassUrls");

            // An empty removal raises no change notification.
            if (!proxyBypassUrls.Any())
            {
                return;
            }

            // The filter is evaluated lazily inside the loop while the configuration list is being
            // modified; each Remove takes out only the first matching entry.
            foreach (ProxyBypassUrl proxyBypassUrl in proxyBypassUrls.Where(item => generalConfiguration.ProxyBypassList.Contains(item.Url)))
            {
                generalConfiguration.ProxyBypassList.Remove(proxyBypassUrl.Url);
            }
            NotifyConfigurationChanged("ProxyBypassList");
        }

        /// <summary>
        /// Updates the proxy bypass URL in the configuration.
        /// </summary>
        /// <param name="proxyBypassUrl">The proxy bypass URL.</param>
        private void UpdateProxyBypassUrlInConfiguration(ProxyBypassUrl proxyBypassUrl)
        {
            AssertionHelper.NotNull(proxyBypassUrl, "proxyBypassUrl");

            // A committed empty URL removes its own row, which raises Remove and then runs
            // RemoveProxyBypassUrlsFromConfiguration.
            if (string.IsNullOrWhiteSpace(proxyBypassUrl.Url))
            {
                // The proxy bypass URL is empty. Remove it from the view model.
                generalConfiguration.ProxyBypassList.Remove(proxyBypassUrl.OldUrl);
                ProxyBypassList.Remove(proxyBypassUrl);
                return;
            }

            // Renaming an entry to a URL that already exists is reverted, so the stored list never
            // gains a duplicate through an edit. For example, editing "a" to "b" while "b" is
            // stored restores "a".
            if (!string.Equals(proxyBypassUrl.Url, proxyBypassUrl.OldUrl, System.StringComparison.Ordinal) &&
                generalConfiguration.ProxyBypassList.Contains(proxyBypassUrl.Url))
            {
                // New (different) entry already in the collection. Cancel edit.
                proxyBypassUrl.CancelEdit();
                return;
            }

            // The old value is removed before the new one is added, so an unchanged edit still
            // leaves exactly one copy, moved to the end of the list.
            generalConfiguration.ProxyBypassList.Remove(proxyBypassUrl.OldUrl);
            if (!string.IsNullOrEmpty((proxyBypassUrl).Url))
            {
                generalConfiguration.ProxyBypassList.Add((proxyBypassUrl).Url);
            }
            NotifyConfigurationChanged("ProxyBypassList");
        }

        /// <summary>
        /// Clears the proxy bypass URLs in the configuration.
        /// </summary>
        private void ClearProxyBypassUrlsInConfiguration()
        {
            // A reset of the view empties the stored list completely.
            generalConfiguration.ProxyBypassList.Clear();
            NotifyConfigurationChanged("ProxyBypassList");
        }

        #endregion

        #region Misc

        /// <summary>
        /// Adds the error mappings for the view model's fields.
        /// </summary>
        private void AddPropertyErrorMappings()
        {
            // These mappings tie each validation code to the bound property name, so its message
            // is shown against that field.
            AddErrorMapping(
                GeneralManagementConfigurationValidationErrorCode.ProxyAddressNotSpecified,
                "ProxyAddress");
            AddErrorMapping(
                GeneralManagementConfigurationValidationErrorCode.ProxyBypassListNotValidRegularExpression,
                "ProxyBypassList");
        }

        #endregion
    }
}
