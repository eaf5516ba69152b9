using System;
using System.Collections.Specialized;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents the view model of the <see cref="CallRoutingConfigurationView"/> item.
    /// </summary>
    internal sealed class CallRoutingConfigurationViewModel : AbstractValidatingPageViewModel
    {
        private readonly CloneableCallRoutingConfiguration configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="CallRoutingConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="configuration">The configuration object in the current management session.</param>
        /// <param name="errorCodeProvider">The error code provider.</param>
        /// <param name="errorCodeFormatter">The error code formatter.</param>
        /// <param name="configurationValidationManager">The configuration validation manager.</param>
        /// <param name="configurationUpdateNotifier">The configuration update notifier.</param>
        public CallRoutingConfigurationViewModel(
            CloneableCallRoutingConfiguration configuration,
            IValidationErrorCodeProvider errorCodeProvider,
            IValidationErrorCodeFormatter errorCodeFormatter,
            IConfigurationValidationManager configurationValidationManager,
            IConfigurationUpdateNotifier configurationUpdateNotifier)
            : base(
                  TextResources.CallRoutingConfigurationTitle,
                  TextResources.CallRoutingConfigurationDescription,
                  errorCodeFormatter,
                  errorCodeProvider,
                  configurationValidationManager,
                  configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            this.configuration = configuration;

            // The list is filled before the listeners are registered, so loading the existing
            // servers never marks the page dirty or rewrites the configuration.
            IceServers = new EditableItemViewModelCollection<IceServerItemViewModel>();
            foreach (IceServerConfiguration iceServerConfiguration in this.configuration.IceServers)
            {
                IceServers.Add(
                    new IceServerItemViewModel(
                        iceServerConfiguration.ServerAddress,
                        iceServerConfiguration.UserName,
                        iceServerConfiguration.Password));
            }

            // Registration must follow the initial fill; registering first would make every loaded
            // server look like a user edit.
            RegisterListenersForCallRoutingModifications();

            AddErrorMappings();
        }

        #region Call Routing Configuration Properties for View Binding

        /// <summary>
        /// Returns the ICE servers to binding to the user interface.
        /// </summary>
        public EditableItemViewModelCollection<IceServerItemViewModel> IceServers { get; private set; }

        #endregion

        #region AbstractValidatingPageViewModel Methods

        protected override void DoHandleConfigurationUpdate()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unsubscribing keeps the collection from holding this view model alive after
            // disposal.
            IceServers.ItemEdited -= OnIceServerItemEdited;
            IceServers.CollectionChanged -= OnIceServersCollectionChanged;
        }

        #endregion

        #region Call Routing Configuration Change Handling

        /// <summary>
        /// Registers the listeners to the call routing model change events.
        /// </summary>
        private void RegisterListenersForCallRoutingModifications()
        {
            IceServers.ItemEdited += OnIceServerItemEdited;
            IceServers.CollectionChanged += OnIceServersCollectionChanged;
        }

        /// <summary>
        /// Handles the modification of the ice servers collection.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="notifyCollectionChangedEventArgs">The event parameters.</param>
        private void OnIceServersCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Move and Replace are ignored, so a reorder or in-place replacement does not reach
            // the configuration until the next edit or removal.
            switch (notifyCollectionChangedEventArgs.Action)
            {
                // A new row starts with placeholder values, so it is written to the configuration
                // only once its edit completes.
                case NotifyCollectionChangedAction.Add:
                    // Handled when the item is edited.
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // The whole list is rebuilt from the remaining rows rather than removing one
                    // entry, which also keeps the configuration's order identical to the view's.
                    UpdateIceServersInModel();
                    break;

                case NotifyCollectionChangedAction.Reset:
                    ClearIceServersInModel();
                    break;
            }
        }

        /// <summary>
        /// Handles the edit of an ice server.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="itemEditedEventArgs">The event parameters.</param>
        private void OnIceServerItemEdited(object sender, ItemEditedEventArgs<IceServerItemViewModel> itemEditedEventArgs)
        {
            UpdateIceServersInModel();
        }

        /// <summary>
        /// Updates the ice servers in the configuration.
        /// </summary>
        private void UpdateIceServersInModel()
        {
            // The snapshot is taken first so the projection runs over a fixed list.
            var iceServers = IceServers.ToList();
            // Every server is rebuilt from the row values, so an edit to any row replaces the
            // entire configured list.
            configuration.IceServers = iceServers.Select(item => new IceServerConfiguration(item.ServerAddress, item.UserName, item.Password)).ToList();
            IsDirty = true;
            NotifyConfigurationChanged("IceServers");
        }

        /// <summary>
        /// Clears the ice servers in the configuration.
        /// </summary>
        private void ClearIceServersInModel()
        {
            // An empty sequence is assigned rather than null, so readers of the configuration can
            // always enumerate it.
            configuration.IceServers = Enumerable.Empty<IceServerConfiguration>();
            IsDirty = true;
            NotifyConfigurationChanged("IceServers");
        }

        #endregion

        #region Misc

        /// <summary>
        /// Adds the error mappings for the view model's fields.
        /// </summary>
        private void AddErrorMappings()
        {
            // All four call routing errors map to the single "IceServers" property because the
            // servers are shown as one list rather than as separate fields.
            AddErrorMapping(CallRoutingValidationErrorCode.IceServerAddressNotValid, "IceServers");
            AddErrorMapping(CallRoutingValidationErrorCode.IceServerUserNameNotValid, "IceServers");
            AddErrorMapping(CallRoutingValidationErrorCode.IceServerPasswordNotValid, "IceServers");
            AddErrorMapping(CallRoutingValidationErrorCode.IceServerAddressNotSpecified, "IceServers");
        }

        #endregion
    }
}
